/*
 * HP heal sized by CalculateHealRely from both sides' data, the command and the option.
 */
using UnityEngine;

public class BattleHealHPRely<T> : BattleHealHP<T> where T : IBattleAvatarModel<T>
{
	protected override	int	CalculateAmount(BattleAttackerInfo info)
	{
        return BattleCalculator.CalculateHealRely(info.user_, info.target_, info.command_, info.option_);
	}
}
