/// <summary>
/// Passes the command's Amount to ChangeActionTable, but only when the receiver is a
/// BattleAragamiAvatar. Any other receiver, or a rejected change, yields false. No hit callbacks
/// are sent in any case.
/// </summary>
public class BattleSwitchCommand<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
    // -------------------------------------------
    protected override int CalculateAmount(BattleAttackerInfo info)
	{
        return info.command_.Amount;
	}

    // -------------------------------------------
    protected override bool Excecute(BattleHitInfo<T> info)
    {
        var t = info.Reciever;

        var avatar = t as BattleAragamiAvatar<T>;
        if (avatar == null)
        {
            return false;
        }

        if(!avatar.ChangeActionTable(info.Amount))
        {
            return false;
        }

        return true;
    }

    protected override void ActionImpl(BattleHitInfo<T> hitInfo)
    {
        Excecute(hitInfo);
    }
}
