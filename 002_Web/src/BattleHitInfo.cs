/*
 * Result record of one battle action: a command creates it, its Excecute applies it, and it is
 * then passed to both avatars and to counter requirements. It holds the two avatars, the hit
 * position, the amount and the effect type, and optionally the command. Whether a command is
 * attached decides IsCommandHit and IsUnordinaryHit. Amount, IsCriticalHit and the font scale stay
 * writable after construction; BattleReplaceHp, for one, rewrites Amount.
 */
using UnityEngine;

// ---------------------------------------------
/// <summary>
/// Battle hit info.
/// </summary>
/// <remarks>
/// <para>
/// バトルアクション結果情報
/// </para>
/// </remarks>
// ---------------------------------------------
public class BattleHitInfo<T> where T : IBattleAvatarModel<T>
{
    private float damageFontScaleCoef_ = 1;

    // -------------------------------------------
    public BattleHitInfo(BattleAvatar<T> attacker, BattleAvatar<T> reciever, BattleCommandData command, Vector3 hitpoint, int amount)
    {
        this.Command = command;

        // The command must be assigned before Initialize, because the effect type is derived from
        // it.
        this.Initialize(attacker, reciever, hitpoint, this.Command.N(CommandProperty.EffectType.Attack, c => c.Data.EffectType), amount);
    }

    // -------------------------------------------
    public BattleHitInfo(BattleAvatar<T> attacker, BattleAvatar<T> reciever, CommandProperty.EffectType type, Vector3 hitpoint, int amount)
    {
        // This constructor leaves Command null, so hits built this way are never command hits.
        this.Initialize(attacker, reciever, hitpoint, type, amount);
    }

    public BattleAvatar<T>          Attacker { get; private set; }
    public BattleAvatar<T>          Reciever { get; private set; }
    public bool HasActors
    {
        get { return this.Attacker != null && this.Reciever != null; }
    }

    public bool ActAlly2Enemy
    {
        // True only when an ally acts on an enemy, and false whenever either avatar is missing.
        get { return this.HasActors && this.Attacker.Team == BattleInfo.Team.Ally && this.Reciever.Team == BattleInfo.Team.Enemy; }
    }

    // -------------------------------------
    public	    BattleCommandData	        Command         { get; private set; }
    public	    CommandData					CommandData     
    {
        get { return Command.N(c => c.Data); }
    }

	public		Vector3						HitPosition		{ get; private set; }

    public virtual int  Amount { get; set; }
    public bool         IsCommandHit
    {
        get { return this.Command != null; }
    }

    public bool IsUnordinaryHit
    {
        // True for a hit with no command, or with a missing attacker or receiver.
        get { return !this.IsCommandHit || !this.HasActors; }
    }

    public  virtual bool IsCriticalHit { get; set; }

	public	CommandProperty.EffectType		CommandEffectType	{ get; private set; }
    public  virtual AbnormalStateData       AbnormalData        { get { return this.Command.N(c => c.AbnormalState); } }

    public  virtual float DamageFontScaleCoef
    {
        // Negative values are clamped to 0 on both write and read: setting -2 stores 0, while
        // setting 1.5 stores 1.5.
        get { return Mathf.Max(0, this.damageFontScaleCoef_); }
        set { this.damageFontScaleCoef_ = Mathf.Max(0, value); }
    }

    private void Initialize(BattleAvatar<T> attacker, BattleAvatar<T> reciever, Vector3 hitpoint, CommandProperty.EffectType type, int amount)
    {
        this.Attacker = attacker;
        this.Reciever = reciever;
        this.HitPosition = hitpoint;
        this.Amount = amount;

        this.CommandEffectType = type;
    }
}
