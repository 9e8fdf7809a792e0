/*
 * Converts between comma-separated text and arrays or lists of primitives or strings for a field
 * marked with this attribute. The constructor uses reflection to choose Csv2Array<T> or
 * Csv2List<T> and binds it to the element type. String2Collection and Collection2String then call
 * the stored methods.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[AttributeUsage(AttributeTargets.Field)]
public class Csv2CollectionFieldAttribute
	:Attribute
{
	private MethodInfo string2Collection_;

	private MethodInfo collection2String_;

	public Csv2CollectionFieldAttribute(
		Type collectionType)
	{
		// Any type that fails IsCollection is rejected with ArgumentException.
		if (!collectionType.IsCollection())
		{
			throw new ArgumentException();
		}

		var my = GetType();
		if (collectionType.IsArray)
		{
			var element = collectionType.GetElementType();
			// Elements must be primitive or string. Any other element type, such as a struct or
			// class, throws NotSupportedException.
			if (!(element.IsPrimitive || (element == typeof(string))))
			{
				throw new NotSupportedException();
			}

			var string2Array = my.GetMethod("Csv2Array");
			string2Collection_ = string2Array.MakeGenericMethod(element);
		}
		else
		{
			// For a collection that is not an array, the first generic argument is the element
			// type, e.g. int for List<int>.
			var element = collectionType.GetGenericArguments()[0];
			if (!(element.IsPrimitive || (element == typeof(string))))
			{
				throw new NotSupportedException();
			}

			var string2List = my.GetMethod("Csv2List");
			string2Collection_ = string2List.MakeGenericMethod(element);
		}

		collection2String_ = my.GetMethod("Collection2Csv");
	}

	public object String2Collection(string csv)
	{
		return string2Collection_.Invoke(this, new object[]{ csv });
	}

	public object Collection2String(object collection)
	{
		return collection2String_.Invoke(this, new object[]{ collection });
	}

	public object Csv2List<T>(
		string value)
	{
		object res = null;
		var v = value as string;
		if(v == null)
		{
			throw new InvalidCastException();
		}

		// All spaces are removed before splitting, including those inside string items. So "1,
		// 2,3" becomes "1,2,3" and then the pieces 1, 2 and 3.
		var strs = v.
			Replace(" ", string.Empty).
			Split(',');
		var list = new List<T>();
		if(typeof(string) != typeof(T))
		{
			// Non-string elements are converted by calling the type's public static Parse(string)
			// through reflection. This branch does not filter out empty pieces.
			var parse = typeof(T).
				GetMethod("Parse", new[]{
					typeof(string)
				});
			foreach (var str in strs)
			{
				list.Add((T)parse.Invoke(null, new[]{
					str
				}));
			}
			res = list;
		}
		else
		{
			// For strings, empty pieces are dropped, so "a,,b," gives a list of a and b.
			res = strs.
				Where(v2 => !string.IsNullOrEmpty(v2)).
				ToList();
		}

		return res;
	}

	public object Csv2Array<T>(
		string value)
	{
		// Builds the list first, then copies it into an array.
		return ((IEnumerable<T>)Csv2List<T>(value)).ToArray();
	}

	public string Collection2Csv(
		object value)
	{
		var v = value as IEnumerable;
		if(v == null)
		{
			throw new InvalidCastException();
		}

		var strs = new List<string>();
		var parse = v.
			Cast<object>().
			Select(v2 => v2.ToString());
		foreach(var x in parse)
		{
			strs.Add(x);
		}
		// Joins each element's ToString with a comma, e.g. an int array of 1 and 2 gives "1,2".
		return string.Join(Separator, strs.ToArray());
	}

	private static readonly string Separator =
		",";
}
