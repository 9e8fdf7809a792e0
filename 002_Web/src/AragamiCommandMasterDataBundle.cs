/// <summary>
/// Loads Aragami command rows from the AragamiCommand data folder and finds them by Id. Its Aragami
/// CommandType makes shared validation resolve each AdditionalCommandId within this same table.
/// </summary>
public class AragamiCommandMasterDataBundle : CommandMasterDataBundle<AragamiCommandMasterData>
{
	public const string fileName_ = "AragamiCommand";

    protected override CommandProperty.CommandType CommandType { get { return CommandProperty.CommandType.Aragami; } }

    public static AragamiCommandMasterDataBundle Load()
	{
		return ResourceLoader.Load<AragamiCommandMasterDataBundle>(fileName_, ResourceLoader.DataFolder.AragamiCommand);
	}

	/// <summary>
	/// Each id lookup calls Load() first, so it goes through ResourceLoader.Load every time.
	/// </summary>
	public static AragamiCommandMasterData Load(string id)
    {
        return Load().GetValueOrDefault(id);
    }
}
