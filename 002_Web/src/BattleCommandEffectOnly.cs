/*
 * Applies nothing but reports success, so only the inherited hit callbacks run, with amount 0.
 */
using UnityEngine;

public class BattleCommandEffectOnly<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
	protected override	bool	Excecute(BattleHitInfo<T> info)
	{
		return true;
	}
}
