/*
 * Swaps two list elements by index; equal indices leave the list untouched.
 */
using System.Collections.Generic;

public static class ListExtend
{
	public static void Swap<T>( this List<T> self, int lhs, int rhs )
	{
		if ( lhs != rhs )
		{
			T tmp = self[ lhs ];
			self[ lhs ] = self[ rhs ];
			self[ rhs ] = tmp;
		}
	}
}
