/// <summary>
/// Loads counter rows from the CounterAction data folder and keys them by id_. It checks that each
/// actionId_ resolves through AragamiCommandMasterData.LoadAragami, passing false as the last
/// argument. Each lookup by id first reloads the bundle through ResourceLoader.Load.
/// </summary>
public class CounterMasterDataBundle : MasterDataDictionaryBundle<string, CounterMasterData>
{
	public const string fileName_ = "Counter";

    protected override string KeySelector(CounterMasterData master)
    {
        return master.id_;
    }

    protected override void VALID_CHECK_IMPL(int index, CounterMasterData element)
    {
        ASSERT_CHECK(AragamiCommandMasterData.LoadAragami, element.actionId_, "ActionId", false);
    }

    public static CounterMasterData Load(string id)
    {
        var bundle = Load();
        return bundle.GetValueOrDefault(id);
    }

    public static CounterMasterDataBundle Load()
    {
        return ResourceLoader.Load<CounterMasterDataBundle>(fileName_, ResourceLoader.DataFolder.CounterAction);
    }
}
