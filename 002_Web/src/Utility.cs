/// <summary>
/// Swaps two variables of any type through ref parameters.
/// </summary>
public static class Utility
{
	public static void Swap<T>( ref T lhs, ref T rhs )
	{
		T tmp = lhs;
		lhs = rhs;
		rhs = tmp;
	}
}
