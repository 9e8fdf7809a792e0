/*
 * Round-trips one value of each kind the test expects ValueSerializer to support by packing Unions
 * onto an mrs.Buffer and reading them back, then checks that UnpackValues returns an empty result
 * for a hand-built Union instead of throwing.
 */
using System.Collections;
using System.Collections.Generic;
using App.Serialization;
using mun.STREAM;
using UnityEngine;
using Xunit;

public class ValueSerializerTests
{
    /// <summary>
    /// Packs the values into Unions on a wire buffer, reads them back and unpacks them.
    /// </summary>
    private static object[] RoundTrip(object[] values)
    {
        // Starts empty, so every byte read back later must have been written by the packing loop.
        mrs.Buffer buffer = new mrs.Buffer(0);
        foreach (Union union in ValueSerializer.PackValues(ref values))
        {
            Assert.True(union.Pack(ref buffer));
        }
        // Reads one Union per original value, so PackValues must yield exactly one Union for each
        // value; any extra Union is left in the buffer and fails the length check below.
        Union[] read = new Union[values.Length];
        for (int i = 0; i < read.Length; i++)
        {
            read[i] = new Union();
            Assert.True(read[i].Unpack(ref buffer));
        }
        // Zero bytes left shows that unpacking consumed exactly what packing wrote.
        Assert.Equal(0u, buffer.GetDataLen());
        return ValueSerializer.UnpackValues(ref read);
    }

    [Fact]
    public void EverySupportedTypeComesBackAsItWent()
    {
        Hashtable inner = new Hashtable();
        inner[(byte)1] = "one";
        Hashtable table = new Hashtable();
        table["name"] = "x";
        table[(byte)255] = 7;
        table[(short)2] = new int[] { 1, 2 };
        table[3] = inner;
        Dictionary<string, float> dictionary = new Dictionary<string, float>();
        dictionary["speed"] = 1.5f;
        object[] values = new object[]
        {
            null, true, (sbyte)-3, 'c', '語', (short)-4, -5, -6L, (byte)7, (ushort)8, 9u, 10UL, 1.25f, 2.5, "日本",
            new object[] { 1, "two", null }, new bool[] { true, false }, new sbyte[] { -1 }, new short[] { -2, 3 },
            new int[] { 4, -5 }, new long[] { 6L }, new byte[] { 7, 8 }, new ushort[] { 9 }, new uint[] { 10u },
            new ulong[] { 11UL }, new float[] { 1.5f }, new double[] { 2.25 }, new string[] { "a", "", "ü" },
            new Vector2(1, 2), new Vector3(3, 4, 5), new Vector4(6, 7, 8, 9), new Quaternion(0.5f, 0.5f, 0.5f, 0.5f),
            table, dictionary,
        };

        object[] back = RoundTrip(values);

        Assert.Equal(values.Length, back.Length);
        // The last two entries, the Hashtable and the Dictionary, are checked separately below.
        for (int i = 0; i < values.Length - 2; i++)
        {
            Assert.Equal(values[i], back[i]);
        }
        Hashtable tableBack = (Hashtable)back[values.Length - 2];
        Assert.Equal(4, tableBack.Count);
        Assert.Equal("x", tableBack["name"]);
        // Boxed byte and boxed int keys are unequal in a Hashtable, so this lookup succeeds only
        // if the key comes back as a byte.
        Assert.Equal(7, tableBack[(byte)255]);
        Assert.Equal(new int[] { 1, 2 }, tableBack[(short)2]);
        Assert.Equal("one", ((Hashtable)tableBack[3])[(byte)1]);
        Assert.Equal(dictionary, (Dictionary<string, float>)back[values.Length - 1]);
    }

    [Fact]
    public void ACountLargerThanTheDataIsRefused()
    {
        Union union = new Union();
        union.type = 197;
        union.data = new Binary(new byte[] { 255, 255, 0, 0, 1, 0, 0, 0 });
        Union[] values = new Union[] { union };

        // Assert.Empty passes only if UnpackValues returns normally, so the refusal must be an
        // empty array rather than an exception.
        Assert.Empty(ValueSerializer.UnpackValues(ref values));
    }
}
