/*
 * Turns EffectValue into a fraction: EffectValue 25 gives a rate of 0.25.
 */
using UnityEngine;

public class BattleAbilityRateValue : BattleAbility
{
    public BattleAbilityRateValue(BattleAbilityData data) : base(data)
    { }

    public float EffectValueRate
    {
        get { return Data.EffectValue * 0.01f; }
    }
}
