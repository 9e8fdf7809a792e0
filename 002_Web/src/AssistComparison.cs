/*
 * Maps each comparison type to a two-int predicate, applied as compare(observed value, condition
 * value); an unknown type yields null.
 */
using System;

public static class AssistComparison
{
	public enum ComparisonType
	{
		Equal,
		GreaterThan,
		LessThan,
		Mod0
	}

	private static bool Equal(int a, int b)
	{
		return a == b;
	}

	private static bool Mod0(int a, int b)
	{
		// Throws DivideByZeroException when b is zero; with b = 3, a = 9 gives true and a = 10
		// gives false.
		return a % b == 0;
	}

	private static bool GreaterThan(int a, int b)
	{
		return a > b;
	}

	private static bool LessThan(int a, int b)
	{
		return a < b;
	}

	public static Func<int, int, bool> GetOperator(this ComparisonType self)
	{
		switch (self)
		{
		case ComparisonType.Equal:
			return Equal;
		case ComparisonType.GreaterThan:
			return GreaterThan;
		case ComparisonType.LessThan:
			return LessThan;
		case ComparisonType.Mod0:
			return Mod0;
		default:
			return null;
		}
	}
}
