/// <summary>
/// Loads skill command rows from the SkillCommand data folder and finds them by Id. Its Skill
/// CommandType makes shared validation resolve AdditionalCommandId through LoadSkill.
/// </summary>
public class SkillCommandMasterDataBundle : CommandMasterDataBundle<SkillCommandMasterData>
{
	public const string fileName_ = "SkillCommand";

    protected override CommandProperty.CommandType CommandType { get { return CommandProperty.CommandType.Skill; } }

	public static SkillCommandMasterDataBundle Load()
	{
		return ResourceLoader.Load<SkillCommandMasterDataBundle>(fileName_, ResourceLoader.DataFolder.SkillCommand);
	}

	public static SkillCommandMasterData Load(string id)
	{
        return Load().GetValueOrDefault(id);
    }
}
