/*
 * HP heal whose amount comes from CalculateHeal, using both sides' data, the command and the
 * option.
 */
using UnityEngine;

public class BattleHealHPBasic<T> : BattleHealHP<T> where T : IBattleAvatarModel<T>
{
	protected override	int	CalculateAmount(BattleAttackerInfo info)
	{
        return BattleCalculator.CalculateHeal(info.user_, info.target_, info.command_, info.option_);
	}
}
