using System;
using System.Collections;
using System.Collections.Generic;

namespace PelnoTia.Extensions
{
	/// <summary>
	/// Typed access to event and parameter tables.
	/// </summary>
	internal static class HashtableExt
	{
		/// <summary>
		/// Leaves value as it is and returns false when the key is missing or holds another type.
		/// </summary>
		public static bool GetEventData<T>(this Hashtable table, object key, ref T value)
		{
			if (table != null && table.ContainsKey(key) && table[key] is T)
			{
				value = (T)table[key];
				return true;
			}
			return false;
		}

		public static T GetEventData<T>(this Hashtable table, object key, T defaultValue)
		{
			T value = defaultValue;
			GetEventData<T>(table, key, ref value);
			return value;
		}

		public static void SetEventData<T>(this Hashtable table, object key, T value)
		{
			table[key] = value;
		}

		/// <summary>
		/// Stores the value when isWorthSending accepts it and removes the key otherwise, so a
		/// reader falls back to its default.
		/// </summary>
		public static void SetEventData<T>(this Hashtable table, object key, T value, Func<T, bool> isWorthSending)
		{
			if (isWorthSending(value))
			{
				table[key] = value;
			}
			else
			{
				table.Remove(key);
			}
		}

		/// <summary>
		/// Copies every entry of source over target; a null source copies nothing.
		/// </summary>
		public static void Merge(this Hashtable target, Hashtable source)
		{
			if (source == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in source)
			{
				target[entry.Key] = entry.Value;
			}
		}

		/// <summary>
		/// Copies the string-keyed entries of source over target.
		/// </summary>
		public static void MergeStringKeys(this Hashtable target, Hashtable source)
		{
			if (source == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in source)
			{
				if (entry.Key is string)
				{
					target[entry.Key] = entry.Value;
				}
			}
		}

		public static void RemoveNullValue(this Hashtable table)
		{
			List<object> keys = new List<object>();
			foreach (DictionaryEntry entry in table)
			{
				if (entry.Value == null)
				{
					keys.Add(entry.Key);
				}
			}
			foreach (object key in keys)
			{
				table.Remove(key);
			}
		}

		/// <summary>
		/// A new table with the string-keyed entries only.
		/// </summary>
		public static Hashtable ToStringTable(this Hashtable table)
		{
			Hashtable strings = new Hashtable();
			strings.MergeStringKeys(table);
			return strings;
		}
	}
}
