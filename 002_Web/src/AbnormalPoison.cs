/*
 * Turn-limited poison whose damage scales EffectValue by PoisonCoef raised to the target's level.
 */
using UnityEngine;

public class AbnormalPoison : AbnormalStateTurn<AbnormalPoison>
{
    public AbnormalPoison(AbnormalStateData data, int turn) : base(data, turn) { }

	public int GetDamageAmount(BattleCharacterData target)
	{
        var param = BattleAbnormalFormulaParameter.Load();
        // EffectValue 10 with coefficient 1.1 at level 2 gives ceil(12.1) = 13.
        return Mathf.CeilToInt(EffectValue * Mathf.Pow(param.PoisonCoef, target.CharaData.Level));
	}
}
