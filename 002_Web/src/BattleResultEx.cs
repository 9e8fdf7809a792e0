/*
 * Lets callers check in one test whether a battle result is missing or came from a server error.
 */
using UnityEngine;

public static class BattleResultEx
{
	public static bool IsNullOrError( this BattleResult self )
	{
		return self == null || self.HasWebError;
	}
}
