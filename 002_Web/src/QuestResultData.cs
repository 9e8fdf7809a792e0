/*
 * Turns the reason a quest ended into the outcome shown on the result screen and, for cleared,
 * failed or force-quit runs, requests the reward from the server. The raw reason is kept in
 * Reason, while Result may be rewritten. Tutorials that retire or force-quit become Interrupt, and
 * other retirements become Clear or Failed depending on QuestGameData.IsGameClear.
 * RequestQuestReward is a coroutine that removes non-base map items, sends a success or retire
 * request, and stores the response in ResultReward.
 */
using System.Collections;
using System.Linq;

public class QuestResultData
{
    /// <summary>
    /// クエストが終了した原因.
    /// </summary>
    public enum FinishReason
    {
        /// <summary>
        /// クリア.
        /// </summary>
        Clear,
        /// <summary>
        /// 自力でクリアを達成.
        /// </summary>
        SelfClear,
        /// <summary>
        /// 主目的が達成できなかった.
        /// </summary>
        Failed,
        /// <summary>
        /// 途中終了.
        /// </summary>
        Interrupt,
        /// <summary>
        /// リタイア.
        /// </summary>
        Retire,
        /// <summary>
        /// 強制終了.
        /// </summary>
        ForceQuit,
        /// <summary>
        /// クエスト中に通信できなかったなどの問題でクエストがスタートできなかった
        /// </summary>
        StartFailed,
    }

    /// <summary>
    /// クエストが終了した原因.
    /// </summary>
    private FinishReason Reason { get; set; }

    /// <summary>
    /// リザルトに表示する結果.
    /// </summary>
    public FinishReason Result { get; private set; }

    /// <summary>
    /// クエストゲームクリアかどうか.
    /// </summary>
    public bool IsClear { get { return Result == FinishReason.Clear || Result == FinishReason.SelfClear; } }

    /// <summary> 
    /// クエストに失敗したかどうか.
    /// </summary>
    public bool IsFailed { get { return Result == FinishReason.Failed; } }

    /// <summary>
    /// 途中終了したかどうか.
    /// </summary>
    public bool IsInterrupt { get { return Result == FinishReason.Interrupt; } }

    /// <summary>
    /// リタイアしたかどうか.
    /// </summary>
    public bool IsRetire { get { return Result == FinishReason.Retire; } }

    /// <summary>
    /// 強制終了したかどうか.
    /// </summary>
    public bool IsForceQuit { get { return Result == FinishReason.ForceQuit; } }

    /// <summary>
    /// Reads the raw Reason, so a retirement that Result turned into Clear cannot continue; it also
    /// needs game data whose quest master sets continueOnFinishedFlg.
    /// </summary>
    public bool IsClearContinueable
    {
        get { return Reason == FinishReason.Clear && GameData != null && GameData.QuestData.MasterData.continueOnFinishedFlg; }
    }

    public QuestGameData GameData { get; private set; }
    public Web.Reward ResultReward { get; private set; }

    /// <summary>
    /// GameData is assigned first because SetReason reads it.
    /// </summary>
    public QuestResultData(FinishReason finishReason, QuestGameData gameData)
    {
        GameData = gameData;
        SetReason(finishReason);
    }

    public void SetReason(FinishReason finishReason)
    {
        // 報酬用に保持
        Reason = finishReason;

        // The Is* properties read Result, so each check below sees the changes made before it.
        Result = Reason;

        // For a tutorial, Retire and ForceQuit become Interrupt, so the retirement rule below no
        // longer applies to it.
        if (IsRetire || IsForceQuit) {
            if (GameData.N(g => g.QuestData.IsTutorial)) {
                Result = FinishReason.Interrupt;
            }
        }

        // リタイアでもクリア条件を満たしていればクリアにする
        if (IsRetire) {
            // Only non-tutorial retirements reach this point; they end as Clear when the clear
            // mission is met and as Failed otherwise.
            Result = GameData.IsGameClear() ? FinishReason.Clear : FinishReason.Failed;
        }
    }

    public IEnumerator RequestQuestReward(System.Action<bool> requestResult)
    {
        if (GameData != null) {
            // Map items whose type is not a base map item are removed before any request, whatever
            // the result.
            var barthMapItems = GameData.MapItems.Values.Where(x => !MapItemProperty.IsBaseMapItem(x.Type)).ToArray();

            foreach (var item in barthMapItems) {
                GameData.MapItems.RemoveItem(item.Id);
            }
        }

        if (IsClear)
        {
            // Sends the ids of every achieved mission and the distance moved.
            var request = new Web.RequestQuestSuccess() {
                quest_id = MapBody.GetQuestID(),
                mission_ids = GameData.Missions.GetAllMissions().Where(x => x.IsAchieved).Select(m => m.MasterData.Id).ToArray(),
                move_distance = GameData.MoveMeter
            };

            var requestOperator = new QuestWebOperator<Web.ResponseQuestSuccess>(request);
            yield return requestOperator;
            // On a request error the coroutine stops without calling requestResult, so the caller
            // only gets the callback on success.
            if (requestOperator.Error) {
                yield break;
            }

            var reward = requestOperator.Success;

            ResultReward = reward;
        }
        else if (IsFailed || IsForceQuit) {
            // Failed and ForceQuit runs of non-tutorial quests send a retire request; a tutorial
            // sends nothing and ResultReward stays null.
            if (!GameData.N(x => x.QuestData.IsTutorial)) {
                var request = new Web.RequestQuestRetire() {
                    quest_id = MapBody.GetQuestID(),
                    move_distance = GameData.N(g => g.MoveMeter)
                };

                var requestOperator = new QuestWebOperator<Web.ResponseQuestRetire>(request);
                yield return requestOperator;
                if (requestOperator.Error) {
                    yield break;
                }
                var reward = requestOperator.Success;

                ResultReward = reward;
            }
        }

        // Also reached with no request at all, for example for Interrupt, so true does not mean a
        // reward exists.
        requestResult(true);
    }
}
