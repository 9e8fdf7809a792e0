/*
 * Holds the abilities of one type in insertion order and ranks the enabled ones by SortKey, so the
 * one with the largest absolute EffectValue is the current one. Disabled abilities stay stored but
 * are skipped by every lookup.
 */
using System.Collections.Generic;
using System.Linq;

public class BattleAbilityList
{
    public BattleAbilityList(AbilityProperty.BattleAbilityType type)
    {
        this.type_ = type;
    }

    private List<BattleAbility> abilityList_ = new List<BattleAbility>();

    public IEnumerable<BattleAbility> ValidAbilityList
    {
        // Re-evaluated on each enumeration, so a change to Enable shows at once.
        get { return abilityList_.Where(a => a.Enable); }
    }

    public virtual BattleAbility GetCurrentValidAbility()
    {
        return ValidAbilityList.FindMaxOrDefault(a => a.SortKey);
    }

    public virtual BattleAbilityRateValueEnumOption<T> GetCurrentValidEnumOptionAbility<T>(T option) where T : System.IComparable
    {
        // Keeps only abilities of the matching enum-option class whose IsValid accepts option,
        // then takes the highest SortKey; null when none matches.
        return ValidAbilityList.Select(a => a as BattleAbilityRateValueEnumOption<T>).
                                Where(a => (a != null) && a.IsValid(option)).
                                FindMaxOrDefault(a => a.SortKey);
    }

    public bool HasValidAbility
    {
        get { return this.GetCurrentValidAbility() != null; }
    }

    public void Add(BattleAbility ability)
    {
        abilityList_.Add(ability);
    }

    public void Remove(BattleAbilityData data)
    {
        // Removes every entry built from data that is == to the given one.
        this.abilityList_.RemoveAll(a => a.Data == data);
    }

    public override string ToString()
    {
        var ability = this.GetCurrentValidAbility();

        if (ability == null)
        {
            return string.Empty;
        }

        return ability.ToString();
    }

    private readonly AbilityProperty.BattleAbilityType type_;
}
