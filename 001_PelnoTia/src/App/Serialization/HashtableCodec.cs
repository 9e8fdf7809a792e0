using System.Collections;
using mun.STREAM;

namespace App.Serialization
{
	/// <summary>
	/// Hashtable bytes for ValueSerializer's type 225: the entry count as Int32, then each key and
	/// value packed as a Union, so keys keep their types.
	/// </summary>
	internal static class HashtableCodec
	{
		public static byte[] Serialize(Hashtable table)
		{
			using (mrs.Buffer buffer = new mrs.Buffer(0))
			{
				mrs.Buffer packBuffer = buffer;
				buffer.WriteInt32(table.Count);
				foreach (DictionaryEntry entry in table)
				{
					object[] pair = new object[] { entry.Key, entry.Value };
					foreach (Union value in ValueSerializer.PackValues(ref pair))
					{
						value.Pack(ref packBuffer);
					}
				}
				return buffer.GetData();
			}
		}

		/// <summary>
		/// Entries after a damaged one are dropped.
		/// </summary>
		public static Hashtable Deserialize(byte[] data)
		{
			Hashtable table = new Hashtable();
			using (mrs.Buffer buffer = new mrs.Buffer(0))
			{
				mrs.Buffer readBuffer = buffer;
				buffer.Write(data);
				int count = buffer.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					Union[] pair = new Union[] { new Union(), new Union() };
					if (!pair[0].Unpack(ref readBuffer) || !pair[1].Unpack(ref readBuffer))
					{
						break;
					}
					object[] values = ValueSerializer.UnpackValues(ref pair);
					if (values.Length == 2 && values[0] != null)
					{
						table[values[0]] = values[1];
					}
				}
			}
			return table;
		}

		/// <summary>
		/// The serialized size in bytes.
		/// </summary>
		public static int A(ref Hashtable table)
		{
			return Serialize(table).Length;
		}
	}
}
