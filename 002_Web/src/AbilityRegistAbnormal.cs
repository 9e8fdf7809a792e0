/*
 * Rate ability keyed by an abnormal type that matches master data by exact type or by whole
 * category.
 */
using System;

public class AbilityRegistAbnormal : BattleAbilityRateValueEnumOption<CommandProperty.AbnormalType>
{
	public AbilityRegistAbnormal(BattleAbilityData data)
		: base(data)
	{
	}

	public override bool IsValid(CommandProperty.AbnormalType type)
	{
		throw new InvalidOperationException("Use IsValid(AbnormalStateMasterData)");
	}

	public bool IsValid(AbnormalStateMasterData master)
	{
		// A type with no category matches only itself; otherwise every state in that category
		// matches.
		if (CommandProperty.ToAbnormalCategory(OptionEnum) == CommandProperty.AbnormalCategory.None)
		{
			return master.Type == OptionEnum;
		}
		return master.category_ == CommandProperty.ToAbnormalCategory(OptionEnum);
	}
}
