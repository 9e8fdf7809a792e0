/*
 * Yields a type, then its base type, and so on until BaseType is null; a null entry yields nothing
 * and object ends every class chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Jallavik
{
	public class TypeEnumerable : IEnumerable<Type>
	{
		public TypeEnumerable( Type entry )
		{
			entry_ = entry;
		}

		public IEnumerator<Type> GetEnumerator()
		{
			Type it = entry_;
			while ( it != null )
			{
				yield return it;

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
