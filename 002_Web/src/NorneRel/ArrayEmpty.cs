/*
 * Exposes the sequence from Enumerable.Empty cast to T[], held in one field shared by every caller
 * for the same T.
 */
using System.Linq;

namespace NorneRel
{
	public static class ArrayEmpty<T>
	{
		public static readonly T[] empty_ =
			(T[])Enumerable.Empty<T>();
	}
}
