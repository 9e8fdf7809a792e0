/*
 * Base of every battle ability: it wraps its data, starts enabled, ranks by absolute EffectValue
 * (so -30 outranks 20), and prints the data's name.
 */
using UnityEngine;

public class BattleAbility
{
    public BattleAbility(BattleAbilityData data)
    {
        Data = data;

        Enable = true;
    }

    public BattleAbilityData Data
    {
        get;
        private set;
    }

    public virtual int SortKey
    {
        get { return Mathf.Abs(Data.EffectValue); }
    }

    public bool Enable
    {
        get;
        set;
    }

    public override string ToString()
    {
        return Data.Name;
    }
}
