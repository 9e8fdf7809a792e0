/*
 * Loads assist action rows from the AssistAction data folder, validates each row, and finds rows
 * by a linear search on Id rather than a keyed index.
 */
using System.Linq;


public class AssistActionMasterDataBundle : MasterDataBundle<AssistActionMasterData>
{
	public const string fileName_ = "AssistAction";

	protected override void VALID_CHECK_IMPL(int index, AssistActionMasterData element)
	{
		// A row fails only when it is Mod0 with a ConditionValue of 0. For example, Mod0 with 3
		// passes, and any other comparison with 0 passes.
		ASSERT_CHECK_IS_TRUE(
            element.ComparisonType != AssistComparison.ComparisonType.Mod0 || element.ConditionValue != 0,
			element.ConditionValue,
			StringExtensions.Formats("0 Division. ConditionalValue Of ({0}, {1})", element.ComparisonType, element.ConditionValue));

		// Rows whose target type IsSingleTarget reports as single must use TransitionType None, so
		// a single target paired with any other transition fails.
		ASSERT_CHECK_IS_TRUE(
			AssistTarget.IsSingleTarget(element.TargetType) == false
            || element.TransitionType == AssistTransaction.TransactionType.None,
			element.TargetType,
			" For SingleTargetType, TransitionType must be None "
		);

        // CommandId must resolve through the assist command loader. Unlike the reference checks in
        // the command bundles, this one passes false as its last argument.
        ASSERT_CHECK(
            CommandMasterData.LoadAssist,
            element.CommandId,
            "CommandId",
            false);
    }

	public static AssistActionMasterDataBundle Load()
	{
		return ResourceLoader.Load<AssistActionMasterDataBundle>(fileName_, ResourceLoader.DataFolder.AssistAction);
	}

	public static AssistActionMasterData Load(string id)
	{
		if (UniqueMasterData.IsValidId(id) == false)
		{
			return null;
		}

		var bundle = Load();
		// values_ is scanned in order, so the first row with a matching Id wins and an unknown id
		// yields null. The cost grows with table size.
		var data = bundle.values_.FirstOrDefault(x => x.Id == id);

		return data;
	}
}
