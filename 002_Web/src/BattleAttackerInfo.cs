/// <summary>
/// Bundles both sides' character data, the command data and the correction option so that
/// CalculateAmount overrides can size a hit. All four fields are public and writable.
/// </summary>
public class BattleAttackerInfo
{
    // -------------------------------------------
    public BattleAttackerInfo(BattleCharacterData user, BattleCharacterData target, CommandData command, BattleCommandOption option)
    {
        user_		= user;
        target_		= target;
        command_	= command;
        option_     = option;
    }

	public	BattleCharacterData 	user_;
	public	BattleCharacterData		target_;
	public	CommandData				command_;
    public  BattleCommandOption     option_;
}
