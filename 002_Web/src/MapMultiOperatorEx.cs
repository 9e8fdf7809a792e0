/*
 * Adds RPC extension methods to MapMultiOperator that forward to SafeRpc, either for a single
 * player or for a target group.
 */
using PelnoTia;

public static class MapMultiOperatorEx
{
	public static void RPC(this MapMultiOperator self, string methodName, MonobitPlayer targetPlayer, params object[] parameters)
	{
		// A null target player drops the call silently, so nothing is sent and no error reaches
		// the caller.
		if (targetPlayer == null)
		{
			return;
		}
		self.SafeRpc(methodName, targetPlayer, parameters);
	}

	public static void RPC(this MapMultiOperator self, string methodName, MonobitTargets target, params object[] parameters)
	{
		self.SafeRpc(methodName, target, parameters);
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	static void TYPE_CHECK(params object[] args)
	{
		if (args == null)
		{
			return;
		}
		foreach (var v in args)
		{
			if (v == null)
			{
				continue;
			}
		}
	}
}
