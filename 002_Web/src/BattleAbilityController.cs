/*
 * Builds ability objects from data, keeps one list per ability type, and answers battle queries:
 * damage multipliers, command success rates, change rates, and abnormal states to add or erase.
 * Single-ability queries take the top-ranked enabled ability of a type, which is the one with the
 * largest absolute EffectValue, and rate queries further require that its option matches the
 * command's or the character's enum value. IsSealed is read only by HasValidAbility, so it
 * silences the lookups that go through that method but not GetAllValidAbility. Every rate is a
 * fraction of EffectValue, and 0 means no change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class BattleAbilityController
{
    public BattleAbilityController()
    {
        // Lists are created lazily, one per type, the first time AddAbility sees that type.
        AbilityListTable = new Dictionary<AbilityProperty.BattleAbilityType, BattleAbilityList>();

        IsSealed = false;
    }

    private Dictionary<AbilityProperty.BattleAbilityType, BattleAbilityList> AbilityListTable
    {
        get;
        set;
    }

    /// <summary>
    /// While true, HasValidAbility is false for every type, so change rates come back 0, rate
    /// lookups return their default and RemoveAbnormal does nothing; the stored lists are kept.
    /// </summary>
    public bool IsSealed
    {
        get;
        set;
    }

    /// <summary>
    /// Each entry goes through AddAbility, so calling this again appends duplicates. Entries are
    /// not null-checked, so a null entry throws when its EffectType is read.
    /// </summary>
    public void Initialize(List<BattleAbilityData> dataList)
    {
        foreach (var data in dataList)
        {
            AddAbility(data);
        }
    }

    public void AddCommandAbility(BattleAbilityData data)
    {
        if (data == null)
        {
            return;
        }

        AddAbility(data);
    }

    /// <summary>
    /// Deletes every ability in that type's list whose Data == data; the list itself stays in the
    /// table even when it ends up empty.
    /// </summary>
    public void RemoveCommandAbility(BattleAbilityData data)
    {
        if (data == null)
        {
            return;
        }

        if (!AbilityListTable.ContainsKey(data.EffectType))
        {
            return;
        }

        AbilityListTable[data.EffectType].Remove(data);
    }

    /// <summary>
    /// True only when the controller is unsealed, a list exists for the type and that list has at
    /// least one enabled ability.
    /// </summary>
    public bool HasValidAbility(AbilityProperty.BattleAbilityType type)
    {
        return IsSealed ? false :
               AbilityListTable.ContainsKey(type) && AbilityListTable[type].HasValidAbility;
    }

    private void AddAbility(BattleAbilityData data)
    {
        // Data typed None never gets a list or an ability.
        if (data.EffectType == AbilityProperty.BattleAbilityType.None)
        {
            return;
        }

        var ability = CreateAbility(data);

        // リストがまだない場合
        if (!AbilityListTable.ContainsKey(data.EffectType))
        {
            AbilityListTable.Add(data.EffectType, new BattleAbilityList(data.EffectType));
        }

        AbilityListTable[data.EffectType].Add(ability);
    }

    /// <summary>
    /// Sums the element killer rate and the tribe killer rate matched against the character, each 0
    /// when absent, and then adds the KillerWeak bonus on a weak hit. Example: element EffectValue
    /// 20, no tribe ability, weak 10 gives 0.2 + 0 + 0.1 = 0.3 with killerHit true.
    /// </summary>
    public float CalcPutDamageMagnification(BattleCharacterData data, bool weakHit, out bool killerHit)
    {
        float killer = 0;

        killer += GetRateValue(AbilityProperty.BattleAbilityType.KillerElement, data.CharaData.Element, 0.0f);
        killer += GetRateValue(AbilityProperty.BattleAbilityType.KillerTribe, data.CharaData.Tribe, 0.0f);

        // Set before the weak bonus is added, so a weak hit alone never sets killerHit, and a
        // negative sum leaves it false.
        killerHit = (killer > 0f);

        // 弱点ヒット
        if (weakHit)
        {
            // If the top KillerWeak ability is not an AbilityKillerWeak, the cast yields null and
            // no bonus is added.
            var ability = GetValidAbility<AbilityKillerWeak>(AbilityProperty.BattleAbilityType.KillerWeak);

            if (ability != null)
            {
                killer += ability.EffectValueRate;
            }
        }

        return killer;
    }

    /// <summary>
    /// Adds the damage-type resist matched on command.EffectType to the element resist matched on
    /// command.Element; EffectValues 20 and -10 give 0.1.
    /// </summary>
    public float CalcGetDamageMagnification(CommandData command)
    {
        float ret = 0;

        ret += GetRateValue(AbilityProperty.BattleAbilityType.RegistDamageType, command.EffectType, 0);
        ret += GetRateValue(AbilityProperty.BattleAbilityType.RegistElement, command.Element, 0.0f);

        return ret;
    }

    /// <summary>
    /// Same sum as CalcGetDamageMagnification, with both damage type and element counted.
    /// </summary>
    public float CalcGetFixRateDamageMagnification(CommandData command)
    {
        return CalcGetDamageMagnification(command);
    }

    /// <summary>
    /// Only the damage-type resist counts here; the command's element is ignored.
    /// </summary>
    public float CalcGetSpDamageMagnification(CommandData command)
    {
        float ret = 0;

        ret += GetRateValue(AbilityProperty.BattleAbilityType.RegistDamageType, command.EffectType, 0);

        return ret;
    }

    public float CalcGetCommandSuccessRate(CommandData command)
    {
        // Avoid matches only attack effect types, so any other command starts at exactly 1.
        float ret = 1.0f - GetRateValue(AbilityProperty.BattleAbilityType.Avoid, command.EffectType, 0);

        if (command.EffectType == CommandProperty.EffectType.AttackCondition)
        {
            if (command.AbnormalData != null)
            {
                // Among the enabled RegistAbnormal abilities valid for this abnormal, the one with
                // the largest SortKey wins. The list is read directly, not through
                // HasValidAbility, so IsSealed does not apply here.
                var regist = GetAllValidAbility<AbilityRegistAbnormal>(AbilityProperty.BattleAbilityType.RegistAbnormal)
                                            .Where(x => x.IsValid(command.AbnormalData))
                                            .FindMaxOrDefault(x => x.SortKey);

                float rate = regist != null ? regist.EffectValueRate : 0f;

                // A rate of -1 or less (EffectValue -100 or below) returns 0 at once and discards
                // the avoid part. Otherwise, with Avoid 25 and a regist EffectValue of -30, the
                // result is 0.75 - 0.3 = 0.45.
                if (rate <= -1f)
                {
                    return 0f;
                }

                ret += rate;
            }
        }

        return ret;
    }

    /// <summary>
    /// An abnormal-state command's success rate is changed by the odds ability's rate. For example, an EffectValue of 10
    /// gives 1.1.
    /// </summary>
    public float CalcPutCommandSuccessRate(CommandData command)
    {
        // Any other effect type gets exactly 1, and so does a sealed controller.
        return command.EffectType == CommandProperty.EffectType.AttackCondition ? 1.0f + GetChangeRate(AbilityProperty.BattleAbilityType.ChangeAbnormalOdds) : 1.0f;
    }

    /// <summary>
    /// The rate by which the top-ranked ability of a type changes a value of the battle (strength, HP, SP, a skill's SP
    /// cost, heal power, recovery); 0 when there is none.
    /// </summary>
    public float GetChangeRate(AbilityProperty.BattleAbilityType type)
    {
        // The top ability is cast to BattleAbilityRateValue, so a type whose class is a plain
        // BattleAbility also gives 0. For example, EffectValue -20 gives -0.2.
        var ability = GetValidAbility<BattleAbilityRateValue>(type);

        return ability == null ? 0f : ability.EffectValueRate;
    }

    public void AddStartAbnormal<T>(BattleAvatar<T> avatar) where T : IBattleAvatarModel<T>
    {
        // Every enabled AbnormalStart ability adds its state, in insertion order; IsSealed is not
        // checked here.
        foreach (var ability in GetAllValidAbility<AbilityAbnormalStart>(AbilityProperty.BattleAbilityType.AbnormalStart))
        {
            ability.AddAbnormal(avatar);
        }
    }

    public void AddSteadyAbnormal<T>(BattleAvatar<T> avatar) where T : IBattleAvatarModel<T>
    {
        // Every enabled AbnormalSteady ability adds its state, in insertion order; IsSealed is not
        // checked here.
        foreach (var ability in GetAllValidAbility<AbilityAbnormalSteady>(AbilityProperty.BattleAbilityType.AbnormalSteady))
        {
            ability.AddAbnormal(avatar);
        }
    }

    public void RemoveAbnormal<T>(BattleAvatar<T> target) where T : IBattleAvatarModel<T>
    {
        // Only the top-ranked EraseAbnormal ability is used, with one roll per call.
        var ability = GetValidAbility<AbilityEraseAbnormal>(AbilityProperty.BattleAbilityType.EraseAbnormal);

        if (ability == null)
        {
            return;
        }

        // 解除成功
        if (ability.EraseSuccess())
        {
            // The state is checked for null and for IsRemove before release, so a type the target
            // lacks, or one that is not removable, is left alone.
            var state = target.Data.AbnormalControl.GetState(ability.EraseType);

            if ((state != null) && state.IsRemove)
            {
                state.SetRelease();
            }
        }
    }

    /// <summary>
    /// Returns the rate of the top ability whose IsValid accepts option, and defaultValue when
    /// there is none or when the controller is sealed.
    /// </summary>
    private float GetRateValue<T>(AbilityProperty.BattleAbilityType type, T option, float defaultValue) where T : System.IComparable
    {
        var ability = GetValidEnumOptionAbility(type, option);

        if (ability == null)
        {
            return defaultValue;
        }

        return ability.GetCoef(option, defaultValue);
    }

    private T GetValidAbility<T>(AbilityProperty.BattleAbilityType type) where T : BattleAbility
    {
        // Ranks the whole list before casting, so if the top ability is not a T the result is null
        // even when a lower-ranked T exists.
        return HasValidAbility(type) ? AbilityListTable[type].GetCurrentValidAbility() as T : null;
    }

    /// <summary>
    /// Lazily yields the enabled abilities of class T in insertion order; a type with no list
    /// yields nothing.
    /// </summary>
    private IEnumerable<T> GetAllValidAbility<T>(AbilityProperty.BattleAbilityType type) where T : BattleAbility
    {
        if (!AbilityListTable.ContainsKey(type))
        {
            yield break;
        }

        foreach (var ability in AbilityListTable[type].ValidAbilityList.Select(a => a as T).Where(a => a != null))
        {
            yield return ability;
        }
    }

    private BattleAbilityRateValueEnumOption<T> GetValidEnumOptionAbility<T>(AbilityProperty.BattleAbilityType type, T option) where T : System.IComparable
    {
        if (this.HasValidAbility(type))
        {
            return AbilityListTable[type].GetCurrentValidEnumOptionAbility(option);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Maps each ability type to the class that handles it; a type without a case returns null.
    /// </summary>
    private BattleAbility CreateAbility(BattleAbilityData data)
    {
        switch (data.EffectType)
        {
            // Attack
            case AbilityProperty.BattleAbilityType.KillerElement:
                return new AbilityKillerElement(data);

            case AbilityProperty.BattleAbilityType.KillerTribe:
                return new AbilityKillerTribe(data);

            case AbilityProperty.BattleAbilityType.AntiBrumous:
                return new AbilityAntiBrumous(data);

            case AbilityProperty.BattleAbilityType.KillerWeak:
                return new AbilityKillerWeak(data);

            case AbilityProperty.BattleAbilityType.AntiReplacement:
                return new AbilityAntiReplacement(data);

            case AbilityProperty.BattleAbilityType.AntiCursedFlame:
                return new AbilityAntiCurseFlame(data);

            // Defend
            case AbilityProperty.BattleAbilityType.RegistElement:
                return new AbilityRegistElement(data);

            case AbilityProperty.BattleAbilityType.RegistDamageType:
                return new AbilityRegistDamageType(data);

            case AbilityProperty.BattleAbilityType.RegistAbnormal:
                return new AbilityRegistAbnormal(data);

            case AbilityProperty.BattleAbilityType.Avoid:
                return new AbilityAvoid(data);

            // 回復
            case AbilityProperty.BattleAbilityType.AbnormalStart:
                return new AbilityAbnormalStart(data);

            case AbilityProperty.BattleAbilityType.AbnormalSteady:
                return new AbilityAbnormalSteady(data);

            case AbilityProperty.BattleAbilityType.AutoHpRecover:
                return new AbilityAutoHpRecover(data);

            case AbilityProperty.BattleAbilityType.AutoSpRecover:
                return new AbilityAutoSpRecover(data);

            case AbilityProperty.BattleAbilityType.ChangeHealPower:
                return new AbilityChangeHealPower(data);

            case AbilityProperty.BattleAbilityType.ChangeAbnormalOdds:
                return new AbilityChangeConditionOdds(data);

            case AbilityProperty.BattleAbilityType.EraseAbnormal:
                return new AbilityEraseAbnormal(data);

            // 変更系
            case AbilityProperty.BattleAbilityType.ChangeStrength:
                return new AbilityChangeStrength(data);

            case AbilityProperty.BattleAbilityType.ChangeHp:
                return new AbilityChangeHp(data);

            case AbilityProperty.BattleAbilityType.ChangeSp:
                return new AbilityChangeSp(data);

            case AbilityProperty.BattleAbilityType.ChangeNeedSp:
                return new AbilityChangeNeedSp(data);
        }
        return null;
    }

    /// <summary>
    /// Writes one line per type with that type's top enabled ability; a list with none writes an
    /// empty line.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();

        foreach (var pair in AbilityListTable)
        {
            builder.AppendLine(pair.Value.ToString());
        }

        return builder.ToString();
    }
}
