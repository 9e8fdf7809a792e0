using AlneTec;
using PelnoTia;

/// <summary>
/// RPC sends from a behaviour through the view on its GameObject (what the game's this.RPC(...) calls).
/// </summary>
public static class MonobitMonoBehaviourEx
{
	public static void RPC(this PelnoTia.MonoBehaviour self, string methodName, NormerelTargets target, params object[] parameters)
	{
		NormerelNetwork.RPC(self.monobitView, methodName, target, null, true, false, parameters);
	}

	public static void RPC(this PelnoTia.MonoBehaviour self, string methodName, NormerelPlayer targetPlayer, params object[] parameters)
	{
		NormerelNetwork.RPC(self.monobitView, methodName, targetPlayer, true, false, parameters);
	}
}
