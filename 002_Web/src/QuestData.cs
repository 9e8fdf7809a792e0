/*
 * Holds the per-play view of one quest: its master record, whether it is multiplayer, the
 * difficulty taken from local save data, and three pools of action point master data. The quest's
 * own points are loaded once in the constructor. Free-area points arrive in bulk through
 * LoadFreeActionPoints or one at a time through GetOrLoadActionPointMasterData, which also fills
 * the fixed pool. AllActionPoints chains the pools so lookups see quest, free and fixed points in
 * that order. Event ids stay unset until SetActiveEvents is called, and the other properties read
 * straight through to the master record.
 */
using System.Collections.Generic;
using System.Linq;

public class QuestData
{
    /// <summary>
    /// Fixed at construction and only exposed through IsMultiQuest.
    /// </summary>
    private readonly bool isMultiQuest_;
    private MenuQuestSelect.Difficulty difficultyId_;

    public QuestData(QuestMasterData master, bool isMultiQuest)
    {
        MasterData = master;
        isMultiQuest_ = isMultiQuest;

        // Starts from the difficulty saved locally, then drops back to Normal when the quest's
        // parent event id is not valid, so only quests under a valid parent event keep the saved
        // choice.
        difficultyId_ = Singleton<LocalSaveData.Body>.Instance.questDifficulty_;
        if (!UniqueMasterData.IsValidId(MasterData.parentEventId_)) {
            difficultyId_ = MenuQuestSelect.Difficulty.Normal;
        }

        // Quest points are loaded once by quest id; the free and fixed pools start empty and fill
        // later.
        QuestActionPoints = ActionPointMasterData.LoadAll(MasterData.id_);
        FreeActionPoints = new List<ActionPointMasterData>();
        FixedActionPoints = new List<ActionPointMasterData>();
    }

    /// <summary>
    /// クエストマスターデータ.
    /// </summary>
    public QuestMasterData MasterData { get; private set; }

    /// <summary>
    /// クエスト内のActionPointMasterDataを取得する.
    /// </summary>
    public IEnumerable<ActionPointMasterData> AllActionPoints
    {
        // The order of the pools matters: FirstOrDefault lookups over this sequence find a quest
        // point before a free or fixed one with the same id.
        get { return IEnumerableEx.Concat<ActionPointMasterData>(QuestActionPoints, FreeActionPoints, FixedActionPoints); }
    }

    /// <summary>
    /// クエスト固定のActionPointMasterDataのリスト.
    /// </summary>
    private ActionPointMasterData[] QuestActionPoints { get; set; }

    /// <summary>
    /// クエストフリーエリアのActionPointMasterDataのリスト.
    /// </summary>
    private List<ActionPointMasterData> FreeActionPoints { get; set; }

    /// <summary>
    /// 固定ActionPointMasterDataのリスト　ミッショントリガーで追加してくるActionPointを想定.
    /// </summary>
    private List<ActionPointMasterData> FixedActionPoints { get; set; }

    /// <summary>
    /// クエスト中に流すBGMのファイル名.
    /// </summary>
    public string BgmFileName
    {
        get { return MasterData.questBgmFileName_; }
    }

    /// <summary>
    /// クリアに必要な最初のミッションID.
    /// </summary>
    public int FirstNeedClearMissionId
    {
        get { return MasterData.needMissionIdToClear_; }
    }

    /// <summary>
    /// クリアに必要な最後のミッションID.
    /// </summary>
    public int LastNeedClearMissionId
    {
        get { return MasterData.lastNeedMissionIdToClear_; }
    }

    /// <summary>
    /// フリークエストかどうか.
    /// </summary>
    public bool IsFreeQuest
    {
        // A quest without a valid first clear mission id counts as free, and
        // QuestGameData.IsGameClear always returns false for it.
        get { return !UniqueMasterData.IsValidId(FirstNeedClearMissionId); }
    }

    /// <summary>
    /// クエストの名前.
    /// </summary>
    public string Name
    {
        get { return MasterData.name_; }
    }

    /// <summary>
    /// 複数人プレイかどうか.
    /// </summary>
    public bool IsMultiQuest
    {
        get { return isMultiQuest_; }
    }

    /// <summary>
    /// マップが分割されるクエストのプレイかどうか.
    /// </summary>
    public bool IsMapMultiQuest
    {
        // Delegates to QuestTypeEx; true for the LongMapMulti and ShortMapMulti types.
        get { return MasterData.type_.IsMapMultiQuest(); }
    }

    /// <summary>
    /// マップ分割数を取得.
    /// </summary>
    public int GetMapSplitSize()
    {
        // 3 for LongMapMulti, 2 for ShortMapMulti, 0 for every other type.
        return MasterData.type_.GetMapSplitSize();
    }

    /// <summary>
    /// チュートリアルクエストかどうか.
    /// </summary>
    public bool IsTutorial
    {
        get { return MasterData.IsTutorial; }
    }

    /// <summary>
    /// クエストの難易度.
    /// </summary>
    public MenuQuestSelect.Difficulty DifficultyId
    {
        get { return difficultyId_; }
    }

    /// <summary>
    /// 開催中のイベントのリスト.
    /// </summary>
    public int[] ActiveEventIds { get; private set; }

    /// <summary>
    /// このクエストに合致しているイベントのID.　なければ0.
    /// </summary>
    public int InScheduleEventId { get; private set; }

    /// <summary>
    /// フリーエリアのAPを読み込む.
    /// </summary>
    /// <param name="freeActionPoints">絶対に見つかるフリーエリアのAPリスト.</param>
    public void LoadFreeActionPoints(Web.ResponseQuestStart.FreeMapActionPoint[] freeActionPoints)
    {
        // Replaces the whole list, so free points loaded earlier through
        // GetOrLoadActionPointMasterData are no longer in it.
        FreeActionPoints = ActionPointMasterData.LoadFreeActionPoint(freeActionPoints);
    }

    /// <summary>
    /// クエスト開始時に入れるアクションを取得.
    /// </summary>
    public MapAction GetMapAction()
    {
        // In a tutorial, the quest point with Id 150 wins over the start script; when it is
        // absent, the script check below still runs.
        if (IsTutorial)
        {
            var tutorialAp = QuestActionPoints.FirstOrDefault(x => x.Id == 150);
            if (tutorialAp != null)
            {
                return new MapAction(-1, tutorialAp, MapActionVariable.CreateNonApLocalVariable());
            }
        }
        // Without a tutorial point, the quest-start script file name is used if non-empty;
        // otherwise no start action exists and null is returned.
        if (MasterData.questStartluaFileName_.Length > 0)
        {
            return new MapAction(MasterData.questStartluaFileName_);
        }

        return null;
    }

    /// <summary>
    /// ActionPointMasterdataを見つかれば返す.見つからなければ取得して返す.
    /// </summary>
    /// <param name="masterId">見つけるActionPointのマスターID</param>
    public ActionPointMasterData GetOrLoadActionPointMasterData(int masterId)
    {
        // Every pool is searched first, so a point loaded once is found here on later calls. On a
        // miss, the free-area loader is tried, then the fixed loader, and whichever succeeds is
        // kept in its pool.
        var ap = AllActionPoints.FirstOrDefault(m => m.id_ == masterId);
        if (ap == null)
        {
            ap = ActionPointMasterData.LoadFreeActionPoint(masterId);
            FreeActionPoints.AddNotNull(ap);
            if (ap == null)
            {
                ap = ActionPointMasterData.LoadFixedActionPoint(masterId);
                FixedActionPoints.AddNotNull(ap);
                if (ap == null)
                {
                    // Both loaders failed; the error is logged and null is returned to the caller.
                    D.Error("ActionPointこいねー {0}", masterId);
                }
            }
        }
        return ap;
    }

    /// <summary>
    /// ActionPointMasterdataを読み込む.
    /// クエスト単位での場合.
    /// </summary>
    /// <param name="cache"></param>
    public void RestoreCacheActionPoints(ActionPointCacheData cache)
    {
        // Only fills the pools; the looked-up values are discarded. Ids that load nowhere are
        // logged by GetOrLoadActionPointMasterData.
        foreach (var item in cache.ActionPointTable.ActionPointInfos)
        {
            GetOrLoadActionPointMasterData(item.ActionPointId);
        }
    }

    /// <summary>
    /// Both values are stored as given; the array is kept by reference, not copied.
    /// </summary>
    public void SetActiveEvents(int[] activeEventIds, int inScheduleEventId)
    {
        ActiveEventIds = activeEventIds;
        InScheduleEventId = inScheduleEventId;
    }
}
