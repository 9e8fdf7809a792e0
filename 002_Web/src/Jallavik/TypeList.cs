/*
 * Turns zero to four generic type arguments into a new Type array in argument order, so make<int,
 * string>() returns { typeof(int), typeof(string) }.
 */
using System;

namespace Jallavik
{
	public class TypeList
	{
		public TypeList()
		{}

		public static Type[] make()
		{
			return new Type[]{};
		}

		public static Type[] make<T0>()
		{
			return new Type[]{ typeof(T0) };
		}


		public static Type[] make<T0, T1>()
		{
			return new Type[]{ typeof(T0), typeof(T1) };
		}

		public static Type[] make<T0, T1, T2>()
		{
			return new Type[]{ typeof(T0), typeof(T1), typeof(T2) };
		}

		public static Type[] make<T0, T1, T2, T3>()
		{
			return new Type[]{ typeof(T0), typeof(T1), typeof(T2), typeof(T3) };
		}
	}
}
