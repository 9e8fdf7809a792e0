/*
 * Rate abilities tied to one enum value read from OptionValueInt. GetCoef returns the rate only
 * when IsValid accepts the queried value and otherwise returns the caller's default. The element
 * subclass matches through CharacterProperty.IsSameElementNotNone instead of plain equality.
 */
using UnityEngine;

public abstract class BattleAbilityRateValueEnumOption<T> : BattleAbilityRateValue where T : System.IComparable
{
    public BattleAbilityRateValueEnumOption(BattleAbilityData data) : base(data)
    {
        // Enum.ToObject accepts integers that name no member, and throws if T is not an enum.
        OptionEnum = (T)System.Enum.ToObject(typeof(T), data.OptionValueInt);
    }

    protected T OptionEnum
    {
        get;
        private set;
    }

    public float GetCoef(T type, float defaultValue)
    {
        if (IsValid(type))
        {
            return this.EffectValueRate;
        }

        return defaultValue;
    }

    public virtual bool IsValid(T type)
    {
        return type.Equals(OptionEnum);
    }

    public override string ToString()
    {
        return Data.EffectType + "(" + OptionEnum.ToString() + "," + this.EffectValueRate + ")";
    }
}

public abstract class BattleAbilityRateValueElementOption : BattleAbilityRateValueEnumOption<Element>
{
    public BattleAbilityRateValueElementOption(BattleAbilityData data) : base(data)
    { }

    public override bool IsValid(Element type)
    {
        return CharacterProperty.IsSameElementNotNone(type, OptionEnum);
    }
}
