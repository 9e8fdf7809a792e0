/// <summary>
/// Loads assist commands as plain CommandMasterData rows from the AssistCommand data folder and
/// finds them by Id. Its Assist CommandType keeps additional command ids within this table.
/// </summary>
public class AssistCommandMasterDataBundle : CommandMasterDataBundle<CommandMasterData>
{
	public const string fileName_ = "AssistCommand";

    protected override CommandProperty.CommandType CommandType { get { return CommandProperty.CommandType.Assist; } }

	public static AssistCommandMasterDataBundle Load()
	{
		return ResourceLoader.Load<AssistCommandMasterDataBundle>(fileName_, ResourceLoader.DataFolder.AssistCommand);
	}

    public static CommandMasterData Load(string id)
	{
        return Load().GetValueOrDefault(id);
    }
}
