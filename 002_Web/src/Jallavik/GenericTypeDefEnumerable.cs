/*
 * Walks a type and each base type up to the root, pairing the open generic definition (or the type
 * itself when not generic) with the actual type; List<int> yields (List<>, List<int>), then
 * (object, object).
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Jallavik
{
	public class GenericTypeDefEnumerable : IEnumerable<KeyValuePair<Type, Type>>
	{
		public GenericTypeDefEnumerable( Type entry )
		{
			entry_ = entry;
		}

		public IEnumerator<KeyValuePair<Type, Type>> GetEnumerator()
		{
			Type it = entry_;
			while ( it != null )
			{
				yield return new KeyValuePair<Type, Type> ( ( it.IsGenericType == true ) ? it.GetGenericTypeDefinition () : it, it );
				it = it.BaseType;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private Type entry_;
	}
}
