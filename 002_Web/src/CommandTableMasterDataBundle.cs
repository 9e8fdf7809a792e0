/*
 * Loads enemy command tables keyed by integer id. Each table is validated through an option-taking
 * hook that receives spreadsheet column labels for its messages. Each action is checked against
 * the counter table when its turn number is 0 and against the Aragami command table otherwise. The
 * plain hook throws, so validation must use the option version.
 */
using System.Linq;


public class CommandTableMasterDataBundle : MasterDataDictionaryBundle<int, CommandTableMasterData>
{
    public const string fileName_ = "CommandTable";

    public CommandTableMasterDataBundle()
    {
    }

    /// <summary>
    /// Labels are matched to table_ by position. ElementAtOrDefault gives null when there are fewer
    /// labels than actions, so the message then has no name.
    /// </summary>
    protected override void VALID_CHECK_IMPL_WITH_OPTION(int index, CommandTableMasterData element, params object[] excelColumnsOfAction)
    {
        // An invalid id is reported with all column labels joined by commas.
        ASSERT_CHECK_IS_TRUE(
            UniqueMasterData.IsValidId(element.id_),
            $"Invalid Id {element.id_}  ({excelColumnsOfAction.ToJoinedString(",")})");

        ASSERT_CHECK_IS_TRUE(!element.table_.IsNullOrEmpty(), element.table_, "Table is Empty");

        for (var i = 0; i < element.table_.Length; i++)
        {
            var action = element.table_[i];
            var name = excelColumnsOfAction.ElementAtOrDefault(i);

            // {turnNo_ 0} is checked with CounterMasterData.Load, while {turnNo_ 2}, and any
            // negative turn, is checked with AragamiCommandMasterData.LoadAragami.
            if (action.turnNo_ == 0)
                ASSERT_CHECK(CounterMasterData.Load, action.commandId_, $"Counter(Turn {action.turnNo_})  {name}", false);
            else
                ASSERT_CHECK(AragamiCommandMasterData.LoadAragami, action.commandId_, $"Command(Turn {action.turnNo_})   {name}", false);
        }
    }

    protected override void VALID_CHECK_IMPL(int index, CommandTableMasterData element)
    {
        // Always throws, so this table can only be validated through VALID_CHECK_IMPL_WITH_OPTION.
        throw new System.InvalidOperationException("Use VALID_CHECK_IMPL_WITH_OPTION");
    }

    public static CommandTableMasterDataBundle Load()
    {
        return ResourceLoader.Load<CommandTableMasterDataBundle>(fileName_, ResourceLoader.DataFolder.CommandTable);
    }

    public static CommandTableMasterData Load(int id)
    {
        var bundle = Load();
        return bundle.GetValueOrDefault(id);
    }

    protected override int KeySelector(CommandTableMasterData master)
    {
        return master.id_;
    }
}
