/// <summary>
/// Loads an abnormal state from the option string and adds it to an avatar with EffectValue,
/// passing true as the last flag.
/// </summary>
public class AbilityAbnormalSteady : BattleAbility
{
    public AbilityAbnormalSteady(BattleAbilityData data) : base(data)
    {
        this.AbnormalData = AbnormalStateData.Load(data.OptionValueStr);
    }

    public AbnormalStateData AbnormalData
    {
        get;
        private set;
    }

    public void AddAbnormal<T>(BattleAvatar<T> avatar) where T : IBattleAvatarModel<T>
    {
        avatar.Data.AbnormalControl.Add(this.AbnormalData, this.Data.EffectValue, avatar, true);
    }
}
