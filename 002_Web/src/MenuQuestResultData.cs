/*
 * Quest result data that adds the clear state and the moved distance to the shared result data,
 * taking its name from the quest.
 */
using Web;

public class MenuQuestResultData : MenuResultData
{
    public enum ClearState
    {
        Cleared, FirstTime, NotClear
    }

    public readonly ClearState clearState_;
    public readonly float moveDistance_;

    public MenuQuestResultData(Reward reward, QuestData questData, MenuHelperData helperData, ClearState clearState, float moveMeter)
        : base(reward, questData.Name, helperData)
    {
        clearState_ = clearState;
        moveDistance_ = moveMeter;
    }
}
