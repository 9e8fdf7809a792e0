/*
 * Restores HP on a living receiver. Excecute is sealed, so subclasses only choose the amount.
 */
using UnityEngine;

public abstract class BattleHealHP<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
	protected BattleHealHP()
	{
	}

	protected sealed override bool Excecute(BattleHitInfo<T> info)
	{
		if (info.Reciever.IsDead)
		{
			return false;
		}

		info.Reciever.AddHp(info);

		return true;
	}
}
