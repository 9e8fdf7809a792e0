/*
 * Marks the receiver as escaped and plays the getaway sound. Unlike the base flow, it sends no hit
 * callbacks.
 */
using UnityEngine;

public class BattleEscape<T> : BattleCommand<T>  where T : IBattleAvatarModel<T>
{
    // -------------------------------------------
	protected override	bool	Excecute(BattleHitInfo<T> info)
	{
        BattleAvatar<T> target = info.Reciever;
		
        // There is no dead check, so the flag is set whatever the receiver's condition.
        target.Data.IsEscape    = true;

        return true;
	}

    // -------------------------------------------
    protected override void ActionImpl(BattleHitInfo<T> hitInfo)
    {
        Excecute(hitInfo);

        AudioManager.PlaySe(Se.SGetaway);
    }
}
