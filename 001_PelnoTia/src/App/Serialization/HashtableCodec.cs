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
				WriteEntries(buffer, table);
				return buffer.GetData();
			}
		}

		/// <summary>
		/// Writes the entry count as Int32, then each key and value packed as a Union.
		/// </summary>
		internal static void WriteEntries(mrs.Buffer buffer, IDictionary dictionary)
		{
			buffer.WriteInt32(dictionary.Count);
			foreach (DictionaryEntry entry in dictionary)
			{
				object[] pair = new object[] { entry.Key, entry.Value };
				foreach (Union value in ValueSerializer.PackValues(ref pair))
				{
					value.Pack(ref buffer);
				}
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
				buffer.Write(data);
				ReadEntries(buffer, table);
			}
			return table;
		}

		/// <summary>
		/// Reads what WriteEntries wrote into the dictionary; entries after a damaged one are dropped.
		/// </summary>
		internal static void ReadEntries(mrs.Buffer buffer, IDictionary dictionary)
		{
			int count = buffer.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Union[] pair = new Union[] { new Union(), new Union() };
				if (!pair[0].Unpack(ref buffer) || !pair[1].Unpack(ref buffer))
				{
					break;
				}
				object[] values = ValueSerializer.UnpackValues(ref pair);
				if (values.Length == 2 && values[0] != null)
				{
					dictionary[values[0]] = values[1];
				}
			}
		}

		/// <summary>
		/// The serialized size in bytes.
		/// </summary>
		public static int GetSerializedSize(ref Hashtable table)
		{
			return Serialize(table).Length;
		}
	}
}
