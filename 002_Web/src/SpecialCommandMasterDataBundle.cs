/// <summary>
/// Reads special commands from the SpecialCommand folder into the same SkillCommandMasterData row
/// type as the skill table. Its Special CommandType makes shared validation resolve
/// AdditionalCommandId through LoadSpecial.
/// </summary>
public class SpecialCommandMasterDataBundle : CommandMasterDataBundle<SkillCommandMasterData>
{
	public const string fileName_ = "SpecialCommand";

    protected override CommandProperty.CommandType CommandType { get { return CommandProperty.CommandType.Special; } }

	public static SpecialCommandMasterDataBundle Load()
	{
		return ResourceLoader.Load<SpecialCommandMasterDataBundle>(fileName_, ResourceLoader.DataFolder.SpecialCommand);
	}

	public static SkillCommandMasterData Load(string id)
	{
        return Load().GetValueOrDefault(id);
    }
}
