/*
 * Tracks the changing state of one running quest: party, helper, mission progress, quest
 * variables, drop history, shop purchase counts and map items. The constructor and the PurifyPoint
 * and MoveMeter setters call UpdateMission. It snapshots the clear state and achieved missions,
 * lets the mission holder recompute, raises quest variables, and then either notifies the player
 * or finishes the quest on a first clear. State needed for resuming is written through the MapBody
 * cache's LocalSave, and in multiplayer the isMine flags decide whether a change is also sent to
 * other players. Map items and global variables live in the user save data and are only read
 * through here.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using System;
using UniRx;
using NorneRel;

/// <summary>
/// ゲーム中のデータ.
/// どんどん死んでいくデータ
/// </summary>
[System.Serializable]
public class QuestGameData
{
    /// <summary>
    /// 浄化値.(回復したり汚染度が変化する値)
    /// ミッション判定につかう.
    /// </summary>
    [SerializeField]
    private float purifyPoint_;

    /// <summary>
    /// 移動距離.
    /// ミッション判定用.
    /// </summary>
    [SerializeField]
    private float moveMeter_;

    /// <summary>
    /// Feeds OnMissionAchievedAsObservable with the missions achieved for the first time in one
    /// UpdateMission call, only when that call passes isMine true.
    /// </summary>
    private readonly Subject<List<MissionData>> onMissionAchieved_ = new Subject<List<MissionData>>();

    public QuestGameData(QuestStartData startData)
    {
        PartyList = startData.PartyList;
        AssistCharaList = startData.AssistCharaList;
        QuestData = startData.QuestData;
        // Set straight into the backing fields, so the start values skip the PurifyPoint clamp and
        // the mission update its setter would trigger.
        moveMeter_ = startData.MoveDistance;
        purifyPoint_ = startData.PurifyPoint;
        Helper = startData.Helper;
        MissionRecord = startData.MissionRecord;
        Missions = startData.Missions;
        QuestVariable = startData.QuestVariable;

		PartyList.ForEach(partyData =>
            {
                partyData.CharaData.BindCommand();
            });

        // Built after PartyList is assigned and given this object.
        AbilityController = new MapAbilityController(PartyList, this);

		// Collections are set up, and restored from the map cache if one exists, before the first
		// mission evaluation.
		InitItems(startData);
        // isMine false, so missions already achieved on entry are not pushed to
        // OnMissionAchievedAsObservable subscribers.
        UpdateMission(false);
    }

    /// <summary>
    /// クエストデータ.
    /// </summary>
    public QuestData QuestData { get; private set; }

    /// <summary>
    /// クエスト中のパーティデータ.
    /// </summary>
    public List<QuestCharacterData> PartyList { get; private set; }

    public IEnumerable<QuestCharacterData> PartyMemberWithoutHelper
    {
        // Yields at most the first three entries of PartyList; any later entries are left out.
        get { return PartyList.Take(3); }
    }

    /// <summary>
    /// ゲスト(アシストキャラ)のデータリスト.
    /// </summary>
    public List<AssistCharacterData> AssistCharaList { get; protected set; }

    /// <summary>
    /// ヘルパーのデータ.
    /// </summary>
    public HelperData Helper { get; private set; }

    public List<DropItemData> DropItemHistory { get; set; }

	/// <summary>
	/// クエスト中に取得したマップアイテム
	/// </summary>
	public UserMapItemDataTable MapItems
	{
		// Not stored on this object: reads and writes go to the user's save data.
		get { return LoadUserData.User.MapItemList; }
	}

    /// <summary>
    /// クエストで入手したアイテム(入手上限計算用)
    /// </summary>
    public Dictionary<Pair<ItemType, int>, int> ShopLimitNums { get; set; }

    /// <summary>
    /// 能力管理
    /// </summary>
    public MapAbilityController AbilityController { get; private set; }

    /// <summary>
    /// クエスト中に持つ変数データ.
    /// </summary>
    public VariableData QuestVariable { get; private set; }

    /// <summary>
    /// 全クエストを通じて持つ変数データ.
    /// </summary>
    public VariableData GlobalVariable
    {
        // Held in user data and shared across quests, unlike QuestVariable.
        get { return LoadUserData.User.GlobalVariable; }
    }

    /// <summary>
    /// 参照タイプに応じた変数データを取得.
    /// </summary>
    /// <param name="type"></param>
    public VariableData GetVariable(ActionVariableType type)
    {
        // Types other than Global and Quest give null, so callers must handle a missing variable
        // table.
        switch (type)
        {
            case ActionVariableType.Global:
                return GlobalVariable;
            case ActionVariableType.Quest:
                return QuestVariable;
            default:
                return null;
        }
    }

    /// <summary>
    /// 記録データ.
    /// </summary>
    public QuestMissionRecordData MissionRecord { get; private set; }

    /// <summary>
    /// 所持するミッション.
    /// </summary>
    public QuestMissionHolder Missions { get; private set; }

    /// <summary>
    /// プレイヤーのゲーム中浄化値.
    /// </summary>
    public float PurifyPoint
    {
        get { return purifyPoint_; }
        // Clamped to 0..PurifyPointMax; with a max of 100, setting 130 stores 100, and if the
        // stored value was already 100 nothing changed, so UpdateMission is skipped. Changes made
        // while MapActionExecuter.UnderActing is true also skip it.
        set
        {
            var preValue = PurifyPoint;
            purifyPoint_ = Mathf.Clamp(value, 0f, PurifyPointMax);
            if (preValue != PurifyPoint && !MapActionExecuter.UnderActing)
            {
                UpdateMission();
            }
        }
    }

    public int PurifyPointMax
    {
        // Falls back to 100 when MapBody.Parameter is null.
        get { return MapBody.Parameter == null ? 100 : MapBody.Parameter.MaxPurifyPoint; }
    }

    /// <summary>
    /// 進んだ距離.(移動するたびに加算されていく)
    /// </summary>
    public float MoveMeter
    {
        get { return moveMeter_; }
        // Unlike PurifyPoint there is no clamp; only an actual change outside a running map action
        // triggers UpdateMission.
        set
        {
            var preValue = MoveMeter;
            moveMeter_ = value;
            if (preValue != MoveMeter && !MapActionExecuter.UnderActing)
            {
                UpdateMission();
            }
        }
    }

    /// <summary>
    /// ゼニーの消費.
    /// </summary>
    /// <param name="value"></param>
    public void UseZenny(int value)
    {
        // The amount is subtracted as given; this method does no range check, so a negative value
        // raises the player's Zenny.
        LoadUserData.Player.Zenny -= value;
    }

    public IObservable<List<MissionData>> OnMissionAchievedAsObservable()
    {
        return onMissionAchieved_.AsObservable();
    }

    /// <summary>
    /// 開催中のイベントのリスト.
    /// </summary>
    public int[] ActiveEventIds { get; private set; }

    /// <summary>
    /// ゲームオーバーかどうか.
    /// </summary>
    public bool IsGameOver()
    {
        // True when no member has Hp above 0, which also makes an empty party count as game over.
        return PartyList.Where(p => p.Hp > 0).Count() == 0;
    }

    /// <summary>
    /// ゲームをクリア出来たか.
    /// </summary>
    public bool IsGameClear()
    {
		// Clear needs the current clear mission to be the last one required and to be achieved.
		// With first id 10 and last id 12, an achieved mission 11 still gives false.
		if (QuestData.IsFreeQuest || Missions.CurrentClearMission == null)
		{
            // フリークエ or クリアフラグがnull
            return false;
		}
		return Missions.CurrentClearMission.Id == QuestData.LastNeedClearMissionId && Missions.CurrentClearMission.IsAchieved;
	}

    /// <summary>
    /// ミッションの状態を更新する.
    /// </summary>
    public void UpdateMission(bool isMine = true)
    {
        // アニメーション中なら達成を保留する
        if (MapBody.UnderAnimation)
        {
            // During an animation the whole update is skipped; nothing here queues it for later,
            // so progress is picked up by the next call.
            return;
        }

        // Both snapshots are taken before UpdateMissionState, so the clear check below can detect
        // the transition and notifications can leave out missions that were already achieved.
        var before_isGameClear = IsGameClear();
        var before_alreadyAchieved = Missions.GetCurrentAllMissions().Where(m => m.IsAchieved).ToHashSet();
        var firstAchievedMissions = Missions.UpdateMissionState(this);

        // Quest variables are raised before the clear check below.
        AddQuestVariable(firstAchievedMissions);

        // クエストクリア判定が増えたのかどうか.
        var is_first_gameclear = !before_isGameClear && IsGameClear();
        // On the call that first reaches clear, the mission notification is replaced by finishing
        // the quest.
        if (!is_first_gameclear)
        {
            MapNotification.NotificateMission(GetNotificateMission(before_alreadyAchieved));
        }

        // QuestFinish runs only while a MapBody instance is valid; otherwise the clear is detected
        // but nothing is finished here.
        if (SingletonBehaviour<MapBody>.IsValid && is_first_gameclear)
        {
            SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.Clear);
        }

        if (firstAchievedMissions.Any() && isMine)
        {
            onMissionAchieved_.OnNext(firstAchievedMissions);
        }

        // ミッション達成アニメーションを流す
        MapActionExecuter.PlayMissionActionCoroutineOrSkip();
    }

    /// <summary>
    /// 新たに達成したミッションからクエスト変数を加算する.
    /// </summary>
    private void AddQuestVariable(IEnumerable<MissionData> firstAchievedMissions)
    {
        // Gathers changes so the cache is saved once per call instead of once per mission.
        bool needCacheSave = false;

        // Only missions whose master names a valid quest variable id count. Two newly achieved
        // missions sharing one id raise that variable by 2.
        foreach (var m in firstAchievedMissions.Where(x => VariableData.IsValidVariableId(x.MasterData.QuestVariableId)))
        {
            var varname = m.MasterData.QuestVariableId;
            // 存在しない場合でも`0 + 1`で加算される.
            QuestVariable.SetValue(varname, QuestVariable.GetValueOrDefault(varname) + 1);
            needCacheSave = true;
        }

        if (needCacheSave)
        {
            SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();
        }
    }

    /// <summary>
    /// APのマスターIDが関連付けられている未達成のミッションがあるか.
    /// </summary>
    /// <param name="apMasterId"></param>
    public bool IsMissionRelationApUniqueId(int apMasterId)
    {
        // A point is relevant only while one of its related current missions is still unachieved;
        // once they are all achieved this returns false.
        return Missions.GetCurrentAllMissions()
            .Any(m => !m.IsAchieved && m.MasterData.RelationActionPointsSet.Any(id => id == apMasterId));
    }

    /// <summary>
    /// フリーミッションの入れ替えを行う.
    /// </summary>
    /// <param name="request">入れ替え命令.</param>
    public void ChangeFreeMission(bool isMine = true, params FreeMissionChangeRequest[] request)
    {
        // A client forwards its own changes before applying them locally. isMine false keeps
        // changes received from others from being sent again.
        if (MapBody.IsMultiClient && isMine)
        {
            MapBody.GetMultiController().N(x => x.SendFreeMissionChange2Others(request));
        }

        var resultAddMissions = new List<MissionData>();
        var resultCancelMissions = new List<MissionData>();

        foreach (var r in request.SelfOrEmpty())
        {
            ChangeFreeMissionImpl(r, ref resultAddMissions, ref resultCancelMissions);
        }

        // Saved and highlighted once after every request has been applied.
        SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();
        ApplyMissionHighlight2ActionPoint(resultAddMissions, resultCancelMissions);

        // After applying, the host sends the current free mission ids to the other players.
        if (MapBody.IsMultiHost)
        {
            MapBody.GetMultiController().N(x => x.SendFreeMissionRecord(Missions.CurrentFreeMissionIds));
        }
    }

    /// <summary>
    /// Delete cancels the mission in slot Key and Register puts a mission with its start value
    /// there; non-null results are collected for highlighting.
    /// </summary>
    private void ChangeFreeMissionImpl(FreeMissionChangeRequest request, ref List<MissionData> resultAddMissions, ref List<MissionData> resultCancelMissions)
    {
        switch (request.RequestType)
        {
            case FreeMissionChangeRequest.ChangeType.Delete:
                resultCancelMissions.AddNotNull(Missions.CancelFreeMission(request.Key));
                break;
            case FreeMissionChangeRequest.ChangeType.Register:
                resultAddMissions.AddNotNull(Missions.SetFreeMission(request.Key, request.MissionId, request.InitValue));
                break;
        }

        // Called after each request with the list built so far, so with two Register requests the
        // first added mission is passed on both calls.
        MapNotification.NotificateNewFreeMission(resultAddMissions);
    }

    /// <summary>
    /// フリーミッションに関連するアクションポイントにハイライト表示を行う/取り消す.
    /// </summary>
    /// <param name="addMissions"></param>
    /// <param name="cancelMissions"></param>
    private void ApplyMissionHighlight2ActionPoint(List<MissionData> addMissions, List<MissionData> cancelMissions)
    {
        var manager = SingletonBehaviour<ActionPointManager>.Instance;
        foreach (var m in addMissions)
        {
            manager.SetShowMissionHighlight(null, m);
        }
        // A cancelled mission keeps its highlight if the same mission id is still registered in
        // another free slot.
        foreach (var m in cancelMissions.Where(x => !Missions.CurrentFreeMissionIds.ContainsValue(x.Id)))
        {
            manager.SetShowMissionHighlight(m, null);
        }
    }

    public void ReplaceFreeMissions(QuestMissionHolder.FreeMissionRecord freeMissions)
    {
        var newMissionIds = Missions.ReplaceFreeMissions(freeMissions);

        // Only missions that are found and still in state None are announced as new; ids that
        // resolve to nothing are dropped.
        MapNotification.NotificateNewFreeMission(newMissionIds.Select(id => Missions.GetMissionOrDefault(id))
            .Where(m => m != null && m.State == MissionState.None)
            .ToList());

        SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();
    }

    /// <summary>
    /// Mission record, missions and quest variables are replaced, while shop counts, map items and
    /// drop history are added on top of what is already held.
    /// </summary>
    public void RestoreFromMultiCache(MapSendResoreData data, int myPlayerId)
    {
        MissionRecord.OverwriteCopy(data.MissionRecord);
        Missions = data.Missions.Reload();
        QuestVariable.ReplaceBy(data.QuestVariables);

        foreach (var limitData in data.ShopLimitNums)
        {
            // Uses the default isMine, so when connected each restored count is also sent through
            // SendAddShopLimitNum.
            AddShopLimitNum(limitData.Type, limitData.Id, limitData.Num);
        }

        foreach (var mapItem in data.MapItemList)
        {
            LoadUserData.User.AddMapItem(mapItem.itemId_, mapItem.itemNum_);
        }

        // Only the drops not yet received by this player id are added.
        AddDropItemHistory(data.UnRecievedDropHistory.GetValueOrEmpty(myPlayerId));
    }

    private MissionData[] GetNotificateMission(HashSet<MissionData> alreadyAchieved)
    {
        var resultMissions = new HashSet<MissionData>();
        // A mission passes when its state is not None, and when it is not merely Updated unless
        // its master shows progress. It also fails if it is Achieved now and was already achieved
        // before the update.
        System.Func<MissionData, bool> pass = m =>
        {
            return m.State != MissionState.None
                && (m.MasterData.ShowProgress || m.State != MissionState.Updated)
                && !(m.State == MissionState.Achieved && alreadyAchieved.Contains(m));
        };

        // The HashSet keeps a mission that appears in more than one list from being notified
        // twice.
        resultMissions.UnionWith(Missions.CurrentMainMissions
            .Where(m => pass(m)));
        // Free missions are never notified for plain progress updates, even when ShowProgress is
        // set.
        resultMissions.UnionWith(Missions.CurrentFreeMissions
            .Where(m => m.State != MissionState.Updated && pass(m)));

        if (Missions.CurrentClearMission.N(c => pass(c)))
        {
            resultMissions.Add(Missions.CurrentClearMission);
        }

        return resultMissions.ToArray();
    }

    /// <summary>
    /// ドロップ履歴の追加.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id">アイテムならIDを, ゼニーならマジックナンバーを入力する.</param>
    /// <param name="num"></param>
    public void AddDropItemHistory(ItemType type, int id, int num = 1, int stockNum = 0, int exp = 0, Web.ItemInfo convertItem = null)
    {
        // Zero or negative counts are ignored completely, so no history entry and no record count.
        if (num <= 0)
        {
            return;
        }

        // A map item already in the history is skipped entirely when its master type is MapPiece,
        // so only its first drop is recorded and counted.
        if (type == ItemType.MapItem)
        {
            var mapItem = DropItemHistory.FirstOrDefault(d => d.IsSameItem(type, id)).N(s => s.ItemData as MapItemItemData);
			if (mapItem.N(s => s.MasterData.Type == MapItemType.MapPiece))
            {
                return;
            }
        }

        // Zenny is never added to the history list; it is only counted in the mission record
        // below.
        if (type != ItemType.Zenny)
        {
            DropItemHistory.Add(new DropItemData(type, id, num, stockNum, exp, convertItem));
        }

        // Only Material, MapItem and Zenny feed mission record counters; other types are kept in
        // the history alone.
        switch (type)
        {
            case ItemType.Material:
                MissionRecord.DropMaterialCount += num;
                break;
            case ItemType.MapItem:
                MissionRecord.AddMapItemCount(id, num);
                break;
            case ItemType.Zenny:
                MissionRecord.DropZennyCount += num;
                break;
        }
    }

    private void InitItems(QuestStartData startData)
    {
        // Both collections are recreated on each construction and filled only when restoring.
        DropItemHistory = new List<DropItemData>();
        ShopLimitNums = new Dictionary<Pair<ItemType, int>, int>();

        var mapCache = MapBody.GetCache();
        // Restoring happens only when a map cache exists with IsRestoreAll; otherwise the quest
        // starts with empty history and shop counts.
        if (mapCache != null && mapCache.IsRestoreAll)
        {
            // Start map items are re-added to user data only when the cache holds data and the
            // start data has a map item list.
            if (mapCache.CacheData != null && startData.QuestMapItems != null)
            {
                foreach (var m in startData.QuestMapItems)
                {
                    MapItems.AddItem(m.ItemId, m.ItemNum);
                }
            }

            foreach (var i in mapCache.QuestStatus.ShopLimitNums)
            {
                // Dictionary.Add throws on a key that is already present, so a duplicate type and
                // id pair in the cache stops construction.
                ShopLimitNums.Add(new Pair<ItemType, int>(i.Type, i.Id), i.Num);
            }

            foreach (var d in mapCache.DropItemHistory)
            {
                DropItemHistory.Add(d.ToDropItem());
            }
        }
    }

    public void AddDropItemHistory(IEnumerable<QuestItemCacheData> dropItems)
    {
        // Each entry passes through the single-item overload, so its count, MapPiece and Zenny
        // rules apply.
        foreach (var d in dropItems.SelfOrEmpty())
        {
            AddDropItemHistory(d.Type, d.Id, d.Num, d.StockNum, d.Exp, d.ConvertItem);
        }
    }

    /// <summary>
    /// アイテム消費処理.
    /// 所持分を消費する.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    public void SubMapItem(int id, int num = 1)
    {
        // Invalid ids and counts of zero or below are ignored before the save data is touched.
        if (!UniqueMasterData.IsValidId(id)) { return; }
        if (num < 0) { return; }
        if (num == 0) { return; }

        // セーブデータからアイテムを消費する
        LoadUserData.User.AddMapItem(id, -num);

        // キャッシュが更新されるなら、キャッシュも更新しておく.
        if (SingletonBehaviour<MapBody>.Instance.Cache.QuestStatus != null)
        {
            // The cache is saved only when it has a quest status.
            SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();
        }
    }

    public MapItemData GetMapItem(int id)
    {
        return MapItems.GetItemOrDefault(id);
    }

    public IEnumerable<MapItemData> GetMapItems(MapItemType type)
    {
        // Filters every item the user holds by master type.
        return MapItems.Values.Where(m => m.Type == type);
    }

    public bool AddItem(ItemType type, int id, int num, int stockNum = 0, int exp = 0, Web.ItemInfo convertItem = null)
    {
        // History and cache are updated before the item reaches user data, and the return value
        // comes from the user data add.
        AddDropItemHistory(type, id, num, stockNum, exp, convertItem);
        SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();

		if (type == ItemType.Yaorozu)
		{
		    // Yaorozu items are added one at a time whatever num is, carrying exp and stockNum,
		    // while the history above still records num.
		    return LoadUserData.User.AddYaorozu(id, 1, exp, stockNum, 0, 0, 0);
		}
		else
        {
		    return LoadUserData.User.AddItem(type, id, num);
		}
	}

    public void AddItems(Web.Reward reward, bool isSendMapItem = true)
    {
        // A null reward is ignored.
        if (reward == null) { return; }

        // The reward is applied to user data first; the drop list below only updates the history.
        LoadUserData.ApplyReward(reward);

        var dropItems = reward.ToDropItemList();
        foreach (var d in dropItems)
        {
            AddDropItemHistory(d.Type, d.Id, d.Num, d.StockValue, d.Exp, d.ConvertItem);
        }
        SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();

        // Each entry in the reward's quest_items is sent separately, only when connected and
        // isSendMapItem is set.
        if (isSendMapItem && MapBody.IsMultiConnect)
        {
            foreach (var m in reward.quest_items)
            {
                MapBody.GetMultiController().SendAddMapItem(m.MasterID, m.Num);
            }
        }
    }

    /// <summary>
    /// Counts add up per type and id pair; with 2 already recorded for one pair, adding 3 stores 5.
    /// </summary>
    public void AddShopLimitNum(ItemType itemType, int id, int num, bool isMine = true)
    {
        var pair = new Pair<ItemType, int>(itemType, id);
        if (ShopLimitNums.ContainsKey(pair))
        {
            ShopLimitNums[pair] += num;
        }
        else
        {
            ShopLimitNums.Add(pair, num);
        }

        // Only the local player's additions are sent, so counts received from others are not sent
        // back.
        if (isMine && MapBody.IsMultiConnect)
        {
            MapBody.GetMultiController().SendAddShopLimitNum(itemType, id, num);
        }
    }

    public int GetShopLimitNum(ItemType itemType, int id)
    {
        var pair = new Pair<ItemType, int>(itemType, id);
        if (ShopLimitNums.ContainsKey(pair))
        {
            return ShopLimitNums[pair];
        }

        // A pair never recorded reads as 0.
        return 0;
    }

    public ActionPointMasterData[] GetActionPointInQuest()
    {
        // A fresh list, so removing entries below leaves the points held in QuestData as they are.
        var result = QuestData.AllActionPoints.ToList();

        // In split-map quests, points related to rejected main missions or any of their children
        // are removed.
        if (QuestData.IsMapMultiQuest)
        {
            // APの割り当て
            var ignoreApIds = Missions.GetRejectedMainMissions(QuestData.MasterData)
                .SelectMany(m => m.GetChildrenWithSelf())
                .SelectMany(m => m.MasterData.RelationActionPointsSet);

            result.RemoveAll(x => ignoreApIds.Contains(x.id_));
        }

        return result.ToArray();
    }

    /// <summary>
    /// ロケーションからメインミッションのインデックスを取得.
    /// ミッショントリガーで使用.
    /// </summary>
    /// <param name="region"></param>
    /// <param name="location"></param>
    public int GetMainMissionIndexFromLocation(PlayableRegion region, Location location)
    {
        // 3 for LongMapMulti gives a 3 by 3 grid, and 2 for ShortMapMulti gives 2 by 2.
        int splitNum = QuestData.GetMapSplitSize();

        // The normalized position is clamped to 0..1, scaled to grid cells, clamped to
        // 0..splitNum-1, and then flattened row by row. With splitNum 3, position (1, 1) scales to
        // (3, 3), clamps to (2, 2) and gives 2 + 2 * 3 = 8.
        int index = Std.Chain(Std.Chain(Std.Chain(region.GetNormalizedPosition(location),
                (Point<double> p) => p.ToVector2()
                    .Clamp(0f, 1f) * splitNum),
                (Vector2 v) => v.ToPoint().Clamp(0, splitNum - 1)),
                (Point<int> p) => p.x_ + p.y_ * splitNum);

        // Cells without a matching main mission give -1; a 3 by 3 grid with 8 main missions
        // returns -1 for cell 8.
        if (index >= Missions.MainMissionNum) { return -1; }

        return index;
    }
}
