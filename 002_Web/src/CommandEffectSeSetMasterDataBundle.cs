/// <summary>
/// Validates every sound-effect set row by passing its seName_ to ASSERT_CHECK_SE, with false as
/// the second argument.
/// </summary>
[System.Serializable]
public class CommandEffectSeSetMasterDataBundle : MasterDataBundle<CommandEffectSeSetMasterData>
{
    protected override void VALID_CHECK_IMPL(int index, CommandEffectSeSetMasterData element)
    {
        ASSERT_CHECK_SE(element.seName_, false);
    }
}
