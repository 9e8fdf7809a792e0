/// <summary>
/// Battle ruler that exposes one test target AI holder, made with the ruler, so commands in the
/// test battle use the always-targetable AIs.
/// </summary>
public class CommandTestBattleRuler : BattleRuler<BattleAvatarModel>
{
	private CommandTestTargetAIHolder targetAi_ = new CommandTestTargetAIHolder();

	public CommandTestBattleRuler(BattleEventHandler<BattleAvatarModel> e)
		: base(e)
	{
	}

	public override BattleTargetAIHolder<BattleAvatarModel> TargetAI { get { return targetAi_; } }
}
