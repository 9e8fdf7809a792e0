using System;
using System.Collections;
using System.Collections.Generic;

namespace App.Serialization
{
	/// <summary>
	/// Dictionary bytes for ValueSerializer's type 224: the key and value types as indexes into
	/// ElementTypes, the entry count as Int32, then each key and value packed as a Union. The
	/// generic type is rebuilt from the two indexes on reading.
	/// </summary>
	internal static class DictionaryCodec
	{
		private static readonly Type[] ElementTypes = new Type[]
		{
			typeof(object), typeof(bool), typeof(sbyte), typeof(char), typeof(short), typeof(int), typeof(long),
			typeof(byte), typeof(ushort), typeof(uint), typeof(ulong), typeof(float), typeof(double), typeof(string),
			typeof(Hashtable), typeof(object[]), typeof(bool[]), typeof(short[]), typeof(int[]), typeof(long[]),
			typeof(byte[]), typeof(float[]), typeof(double[]), typeof(string[]),
			typeof(UnityEngine.Vector2), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector4), typeof(UnityEngine.Quaternion),
		};

		/// <summary>
		/// Throws ArgumentException for key or value types outside ElementTypes.
		/// </summary>
		public static byte[] Serialize(Type dictionaryType, IDictionary dictionary)
		{
			Type[] arguments = dictionaryType.GetGenericArguments();
			int keyType = Array.IndexOf(ElementTypes, arguments[0]);
			int valueType = Array.IndexOf(ElementTypes, arguments[1]);
			if (keyType < 0 || valueType < 0)
			{
				throw new ArgumentException(dictionaryType.ToString());
			}
			using (mrs.Buffer buffer = new mrs.Buffer(0))
			{
				buffer.WriteUInt8((byte)keyType);
				buffer.WriteUInt8((byte)valueType);
				HashtableCodec.WriteEntries(buffer, dictionary);
				return buffer.GetData();
			}
		}

		public static object Deserialize(byte[] data)
		{
			using (mrs.Buffer buffer = new mrs.Buffer(0))
			{
				buffer.Write(data);
				Type keyType = ElementTypes[buffer.ReadUInt8() % ElementTypes.Length];
				Type valueType = ElementTypes[buffer.ReadUInt8() % ElementTypes.Length];
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
				HashtableCodec.ReadEntries(buffer, dictionary);
				return dictionary;
			}
		}

		public static int Size(Type dictionaryType, IDictionary dictionary)
		{
			return Serialize(dictionaryType, dictionary).Length;
		}
	}
}
