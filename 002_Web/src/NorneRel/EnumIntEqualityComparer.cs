/*
 * A base for enum comparers that gives each concrete comparer type one shared default_ instance.
 */
using System.Collections.Generic;

namespace NorneRel
{
	public abstract class EnumIntEqualityComparer<TEnumEqualityComparer, TEnum> : IEqualityComparer<TEnum> where TEnumEqualityComparer : IEqualityComparer<TEnum>, new()
	{
		/// <summary>
		/// There is one instance for each closed generic type.
		/// </summary>
		public static readonly TEnumEqualityComparer default_ = new TEnumEqualityComparer();

		public abstract bool Equals(TEnum x, TEnum y);

		public abstract int GetHashCode(TEnum obj);
	}
}
