/*
 * Yields the instance fields, public and non-public, of a type and every base type, starting at
 * the root of the chain and ending with the entry type, so base-class fields come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jallavik;

//------------------------------------------
// フィールド情報リスト.
// @article : フィールド情報リストです.
//------------------------------------------
public class FieldInfoEnumerable : IEnumerable<FieldInfo>
{
	public FieldInfoEnumerable( Type entry )
	{
		entry_ = entry;
	}

	public IEnumerator<FieldInfo> GetEnumerator()
	{
		var iterator = new TypeEnumerable( entry_ ).Reverse ();
		using ( var it = iterator.GetEnumerator () )
		{
			while ( it.MoveNext () )
			{
				Type type = it.Current;

				var binding	= BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
				// Keeping only fields declared by this type stops inherited ones from being
				// yielded again for each subclass.
				var fields	= type.GetFields ( binding ).Where ( (v) => v.DeclaringType == type );
				foreach ( var field in fields )
				{
					yield return field;
				}
			}
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	private Type entry_;
}
