/// <summary>
/// Yaorozu avatar for the command test that reports every command as actable, whatever the base
/// class would decide.
/// </summary>
public class CommandTestYaorozu : BattleYaorozuAvatar<BattleAvatarModel>
{
	public CommandTestYaorozu(BattleRuler<BattleAvatarModel> ruler, BattleCharacterData data, BattleAvatarModel model)
		: base(ruler, data, model)
	{
	}

	public override bool IsCommandActable(CommandData command) { return true; }
}
