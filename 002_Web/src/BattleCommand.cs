/*
 * Base class for every battle effect handler, laid out as a template. Action builds or takes a hit
 * record, and ActionImpl applies it through Excecute and then notifies both avatars through
 * SendCallback. Subclasses override CalculateAmount to size the effect from a BattleAttackerInfo
 * and Excecute to change the receiver; the base versions give 0 and change nothing. The base
 * ActionImpl ignores Excecute's result, so subclasses that must skip notification on failure
 * override ActionImpl.
 */
using UnityEngine;

// ---------------------------------------------
/// <summary>
/// Battle command.
/// </summary>
/// <remarks>
/// <para>
/// バトルアクション
/// </para>
/// </remarks>
// ---------------------------------------------
public abstract class BattleCommand<T> where T : IBattleAvatarModel<T>
{
	// -------------------------------------------
	public BattleHitInfo<T>	Action(BattleAvatar<T> user, BattleAvatar<T> target, BattleCommandData command, Vector3 hitPoint, BattleCommandOption option)
	{
		BattleHitInfo<T>	info	= CreateHitInfo(user, target, command, hitPoint, option);
		ActionImpl(info);

		return info;
	}
    // -------------------------------------------
    public BattleHitInfo<T> Action(BattleAvatar<T> user, BattleAvatar<T> target, Vector3 hitPoint, CommandProperty.EffectType type, int amount, string commandName)
    {
        // No command is attached and the given amount is used as is. CalculateAmount is never
        // called, and the record counts as a non-command hit.
        BattleHitInfo<T> info = new BattleHitInfo<T>(user, target, type, hitPoint, amount);
        ActionImpl(info);
        return info;
    }
    // -------------------------------------------
    public	BattleHitInfo<T>	Action(BattleHitInfo<T> hitInfo)
	{
		ActionImpl(hitInfo);

		return hitInfo;
	}

    // -------------------------------------------
    protected virtual BattleHitInfo<T> CreateHitInfo(BattleAvatar<T> user, BattleAvatar<T> target, BattleCommandData command, Vector3 hitPoint, BattleCommandOption option)
	{
        // The amount is computed once, from the avatars' data, before anything is applied.
        BattleAttackerInfo attackerInfo = new BattleAttackerInfo(
            user														.N(u => u.Data),
            target														.N(t => t.Data),
            command.Data,
            option
            );

        return new BattleHitInfo<T>(
            user,
            target,
            command,
            hitPoint,
            CalculateAmount(attackerInfo)
            );
	}

    // -------------------------------------------
    protected BattleCommand()
	{
	}

    // -------------------------------------------
    /// <summary>
    /// Actions the impl.
    /// </summary>
    /// <param name="hitInfo">Hit info.</param>
    // -------------------------------------------
    protected virtual void ActionImpl(BattleHitInfo<T> hitInfo)
	{
		// The return value is dropped, so callbacks are sent even when the effect was not applied.
		Excecute(hitInfo);

		SendCallback(hitInfo);
	}

    // -------------------------------------------
    protected void SendCallback(BattleHitInfo<T> hitInfo)
	{
        // The attacker is notified before the receiver; either may be null and is then skipped.
        if (hitInfo.Attacker != null)
        {
            hitInfo.Attacker.OnExecuteHit(hitInfo);
        }

        if (hitInfo.Reciever != null)
        {
            hitInfo.Reciever.OnReceiveHit(hitInfo);
        }
	}

    // -------------------------------------------
    protected virtual int CalculateAmount(BattleAttackerInfo info)
	{
		return	0;
	}

    // -------------------------------------------
    protected virtual	bool	Excecute(BattleHitInfo<T> info)
	{
		return	false;
	}
};
