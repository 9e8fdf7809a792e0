using System.Collections;
using System.Collections.Generic;
using mun.STREAM;

namespace App.Serialization
{
	/// <summary>
	/// Converts parameter tables to and from the wire's KeyValue arrays. String keys travel as
	/// they are; a byte key travels as '\u0001' followed by its number, so it comes back as a
	/// byte. Values go through ValueSerializer.
	/// </summary>
	internal static class ParameterPacker
	{
		private const char ByteKeyMark = '\u0001';

		private static Text PackKey(object key)
		{
			if (key is byte)
			{
				return new Text(ByteKeyMark + ((byte)key).ToString());
			}
			return new Text(key.ToString());
		}

		private static object UnpackKey(Text key)
		{
			byte value;
			if (key.text.Length > 1 && key.text[0] == ByteKeyMark && byte.TryParse(key.text.Substring(1), out value))
			{
				return value;
			}
			return key.text;
		}

		private static KeyValue Pack(object key, object value)
		{
			object[] values = new object[] { value };
			KeyValue keyValue = new KeyValue();
			keyValue.key = PackKey(key);
			keyValue.value = ValueSerializer.PackValues(ref values)[0];
			return keyValue;
		}

		private static object UnpackValue(KeyValue keyValue)
		{
			Union[] values = new Union[] { keyValue.value };
			return ValueSerializer.UnpackValues(ref values)[0];
		}

		/// <summary>
		/// A null table gives an empty array.
		/// </summary>
		public static KeyValue[] HashTableToKeyValues(ref Hashtable table)
		{
			if (table == null)
			{
				return new KeyValue[0];
			}
			List<KeyValue> keyValues = new List<KeyValue>();
			foreach (DictionaryEntry entry in table)
			{
				keyValues.Add(Pack(entry.Key, entry.Value));
			}
			return keyValues.ToArray();
		}

		public static KeyValue[] HashTableToKeyValues(ref Dictionary<byte, object> table)
		{
			if (table == null)
			{
				return new KeyValue[0];
			}
			List<KeyValue> keyValues = new List<KeyValue>();
			foreach (KeyValuePair<byte, object> entry in table)
			{
				keyValues.Add(Pack(entry.Key, entry.Value));
			}
			return keyValues.ToArray();
		}

		/// <summary>
		/// Reads the first count entries.
		/// </summary>
		public static Hashtable KeyValuesToHashTable(ref KeyValue[] keyValues, ushort count)
		{
			Hashtable table = new Hashtable();
			for (int i = 0; i < count && i < keyValues.Length; i++)
			{
				table[UnpackKey(keyValues[i].key)] = UnpackValue(keyValues[i]);
			}
			return table;
		}

		/// <summary>
		/// Entries whose key is not a byte key are skipped.
		/// </summary>
		public static Dictionary<byte, object> KeyValuesToDictionary(ref KeyValue[] keyValues)
		{
			Dictionary<byte, object> table = new Dictionary<byte, object>();
			foreach (KeyValue keyValue in keyValues)
			{
				if (keyValue == null)
				{
					continue;
				}
				object key = UnpackKey(keyValue.key);
				if (key is byte)
				{
					table[(byte)key] = UnpackValue(keyValue);
				}
			}
			return table;
		}
	}
}
