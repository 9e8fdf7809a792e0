/// <summary>
/// Loads basic commands as plain CommandMasterData rows from the BasicCommand data folder and finds
/// them by Id. Its Basic CommandType matches no case in shared validation, so AdditionalCommandId
/// is not checked.
/// </summary>
public class BasicCommandMasterDataBundle : CommandMasterDataBundle<CommandMasterData>
{
	public const string fileName_ = "BasicCommand";

    protected override CommandProperty.CommandType CommandType { get { return CommandProperty.CommandType.Basic; } }

	public static BasicCommandMasterDataBundle Load()
	{
		return ResourceLoader.Load<BasicCommandMasterDataBundle>(fileName_, ResourceLoader.DataFolder.BasicCommand);
	}

	public static CommandMasterData Load(string id)
	{
        return Load().GetValueOrDefault(id);
    }
}
