/*
 * Decides whether an assist action's condition holds. It fetches the target values, the comparison
 * predicate and a quantifier, then uses the quantifier to compare the values with the condition
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class AssistTransaction
{
	public enum TransactionType
	{
		None,
		Exist,
		All
	}

	private static bool First(IEnumerable<int> target, int value, Func<int, int, bool> compare)
	{
		// Only the first value counts; First throws on an empty list.
		return compare(target.First(), value);
	}

	private static bool Exist(IEnumerable<int> target, int value, Func<int, int, bool> compare)
	{
		return target.Any((int s) => compare(s, value));
	}

	private static bool All(IEnumerable<int> target, int value, Func<int, int, bool> compare)
	{
		// Every value must pass, so an empty list passes.
		return !target.Any((int s) => !compare(s, value));
	}

	private static Func<IEnumerable<int>, int, Func<int, int, bool>, bool> GetOperator(this TransactionType self)
	{
		switch (self)
		{
		case TransactionType.None:
			return First;
		case TransactionType.Exist:
			return Exist;
		case TransactionType.All:
			return All;
		default:
			return null;
		}
	}

	public static bool IsSatisfy<T>(AssistActionMasterData master, TurnInfo<T> turn) where T : IBattleAvatarModel<T>
	{
		IEnumerable<int> targets = AssistTarget.GetTargets(master, turn);
		Func<int, int, bool> comparison = master.ComparisonType.GetOperator();
		Func<IEnumerable<int>, int, Func<int, int, bool>, bool> transaction = master.TransitionType.GetOperator();
		// E.g. values {30, 80}, condition 50, LessThan: None and Exist give true, All gives false.
		return transaction(targets, master.ConditionValue, comparison);
	}
}
