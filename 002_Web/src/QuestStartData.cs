/*
 * Prepares everything a quest needs before the map starts, along four paths: a fresh single-player
 * start, a fresh multiplayer start, a single-player resume and a multiplayer resume. Each
 * StartQuest coroutine gets or reuses a server response and initializes the MapCacheHolder with
 * the password it carries. It then fills the shared properties (party, assists, helper, variables,
 * distance, purify points, missions, active events) from that response and the cache. Failure is
 * reported only by writing false into the Ref<bool> result and stopping. No path writes true, so
 * the caller must set it beforehand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using UnityEngine;
using AlneTec;
using PelnoTia;
using Web;
using E = Web.ResponseQuestStart.FreeMapActionPoint;


public abstract class QuestStartData
{
    /// <summary>
    /// 新規データを準備 (全新規 / 途中再開で一度情報取り出し済み)
    /// </summary>
    public abstract IEnumerator StartQuest(MapCacheHolder Cache, Ref<bool> result);

    /// <summary> クエスト情報 </summary>
    public QuestData QuestData { get; protected set; }

    /// <summary> パーティ情報 </summary>
    public List<QuestCharacterData> PartyList { get; protected set; }

    /// <summary> アシストカード情報 </summary>
    public List<AssistCharacterData> AssistCharaList { get; protected set; }

    /// <summary> ヘルパー情報 </summary>
    public HelperData Helper { get; protected set; }

    // 依然途中再開を含むか
    public bool IsUseCache { get; protected set; }

    /// <summary> 移動距離 </summary>
    public float MoveDistance { get; protected set; }

    /// <summary> 浄化ポイント </summary>
    public float PurifyPoint { get; protected set; }

    /// <summary>
    /// Never null, because the setter below keeps the current record when handed null.
    /// </summary>
    QuestMissionRecordData missionRecord_ = new QuestMissionRecordData();
    public QuestMissionRecordData MissionRecord
    {
        get { return missionRecord_; }
        protected set
        {
            if(value != null)
            {
                missionRecord_ = value;
            }
            if (missionRecord_ == null)
            {
                missionRecord_ = new QuestMissionRecordData();
            }
        }
    }

    QuestMissionHolder missions_ = null;
    public QuestMissionHolder Missions
    {
        // Created on first read from QuestData.MasterData, so QuestData must be set before the
        // first access. The setter ignores null.
        get { return missions_ ?? (missions_ = new QuestMissionHolder(QuestData.MasterData)); }
        protected set
        {
            if (value != null)
            {
                missions_ = value;
            }
        }
    }

    public VariableData QuestVariable
    {
        get;
        protected set;
    }

    public List<MapItemCacheData> QuestMapItems
    {
        get;
        protected set;
    }

    public int QuestPlayerId
    {
        get;
        protected set;
    }

    /// <summary>
    /// Every instance gets a fresh VariableData with two subscribers. One forwards each set value
    /// to the host while the map is available and connected for multiplayer; the other sends it to
    /// telemetry.
    /// </summary>
    private QuestStartData() 
    {
        QuestVariable = new VariableData();
        QuestPlayerId = 0;

        QuestVariable.OnValueSetAsObservable().Where(_ => MapBody.Available && MapBody.IsMultiConnect).Subscribe(param =>
        {
            MapBody.GetMultiController().SendSetVariableRequest2Host(-1, param);
        });

        QuestVariable.OnValueSetAsObservable().Subscribe(p => Telemetry.SpecificVariableRecord.Send(ref p));
    }

    /// <summary>
    /// 新規情報生成ベース
    /// </summary>
    /// <param name="questMasterData"></param>
    public QuestStartData(QuestMasterData questMasterData) : this()
    {
        // IsMulstiQuest is virtual and is read here before the derived constructor body runs. The
        // overrides return constants, so the value is already correct.
        QuestData = new QuestData(questMasterData, IsMulstiQuest);

        Missions = new QuestMissionHolder(questMasterData);
    }

    /// <summary>
    /// 中継データからレスポンスを元に情報を更新
    /// </summary>
    /// <param name="response"></param>
    protected void SetRestorePartyList(ResponseQuestResume response)
    {
        // データが足りなかったら処理をしない
        if (response == null || response.quest_status == null)
            return;

        var data = Singleton<LoadUserData>.Instance.Data;

        // プレイヤーやアシストの味方を作成
        PartyList = new List<QuestCharacterData>();
        if (response.quest_status != null)
        {
            PartyList = new List<QuestCharacterData>();
            // Finds the saved party whose UniqueId matches the party id the server recorded for
            // the interrupted quest. Null member and assist slots are skipped, so the lists hold
            // only filled slots, in saved order.
            var partyData = data.PartyList.FirstOrDefault(v => v.UniqueId == response.quest_status.yaorozu_party_id);
            foreach (var party in partyData.YaorozuList.Where(x => x != null))
            {
                PartyList.Add(new QuestCharacterData(party.Data));
            }

            var assists = partyData.AssistList.SelfOrEmpty().Where(x => x != null);
            AssistCharaList =
                assists.Select(x => x.Data).ToList();
        }


        // ヘルパーを作成
        if (response.helper_info != null)
        {
            var help = response.helper_info;
            // Only the first two equipment slots are filled, each when its master id is valid. The
            // remaining slots stay null.
            EquipmentData[] equipments = new EquipmentData[EquipmentData.MaxEquipmentCount];
            if (UniqueMasterData.IsValidId(help.yaorozu_equipment_1_master_id))
                equipments[0] = new EquipmentData(help.yaorozu_equipment_1_master_id, 0);
            if (UniqueMasterData.IsValidId(help.yaorozu_equipment_2_master_id))
                equipments[1] = new EquipmentData(help.yaorozu_equipment_2_master_id, 1);
            var yaorozuData = new YaorozuData(YaorozuMasterData.Load(help.yaorozu_master_id), equipments);
            yaorozuData.SetRank(help.yaorozu_rank);
            yaorozuData.SetStockedValue(help.yaorozu_stock);
            yaorozuData.SetLevel(help.yaorozu_level);

            var helper = new QuestCharacterData(yaorozuData);
            // The helper is appended after the party members, so it is the last entry of
            // PartyList.
            PartyList.Add(helper);
            Helper = new HelperData(response.helper_info);
        }
    }

    /// <summary>
    /// Applies cached per-character status onto the already built PartyList, so SetRestorePartyList
    /// must run first. A null cache entry leaves the list as is.
    /// </summary>
    protected void SetResorePartyStatus(MapLocalPartyCacheData party)
    {
        if (party == null)
        {
            return;
        }
        party.RestoreFromCache(PartyList);
    }
    
    /// <summary>
    /// Called by both fresh-start paths once the cache is initialized. It writes the final
    /// PartyList into the cache, loads free action points from the response and sets the active
    /// event ids.
    /// </summary>
    protected void OnAfterCacheInit(MapCacheHolder Cache, E[] freeMap, ResponseQuestStart.ActiveEvent activeEvents)
    {
        // 更新した味方情報をキャッシュに再設定
        Cache.SetMapPartyData(PartyList);

        // 一時マップイベントEXP情報更新 (無償AP関連)
        QuestData.LoadFreeActionPoints(freeMap);

        // アクティブイベントIDを設定
        QuestData.SetActiveEvents(activeEvents.active_event_master_ids,
            activeEvents.in_schedule_event_master_id);
    }

    /// <summary>
    /// Base quests are single-player. Both multiplayer subclasses override this to true.
    /// </summary>
    public virtual bool IsMulstiQuest {get {return false;}}
}

public class QuestStartDataFromInterrupt : QuestStartData
{
    public QuestStartDataFromInterrupt(QuestMasterData questMasterData)
        : base(questMasterData)
    {
        // Resume paths restore state from the cache, so IsUseCache is true.
        IsUseCache = true;
    }

    ResponseQuestResume ResumeResponse
    {
        get; set;
    }


    /// <summary>
    /// Order matters. The resume request supplies the password for Cache.Initialize, and the party
    /// list from the response must exist before cached status is applied to it.
    /// </summary>
    public override IEnumerator StartQuest(MapCacheHolder Cache, Ref<bool> result)
    {
        // 途中再開リクエストを送る
        yield return RequestQuestResume(result);

        // RequestQuestResume writes only false, so a value still true here means ResumeResponse
        // was stored.
        if(RefEx.Get<bool>(result) == false)
        {
            // リクエストが失敗したら
            yield break;
        }

        // キャッシュの初期化
        // password が空文字列なら キャッシュを使用しない (成功判定には使用しない #42038)
        string password = string.Empty;
        if (ResumeResponse.quest_status != null)
        {
            password = ResumeResponse.quest_status.password;
        }

        yield return Cache.Initialize(IsUseCache, password);

        // パーティ情報をpasswordを使用せずに、キャッシュの状態から更新する
        SetRestorePartyList(ResumeResponse);
        // A keycode of 0 leaves the cache's last action key unchanged.
        if (ResumeResponse.quest_status != null && ResumeResponse.quest_status.latest_action_point_keycode != 0)
        {
            Cache.LastRequestActionKeyCode = ResumeResponse.quest_status.latest_action_point_keycode;
        }

        SetResorePartyStatus(Cache.CacheData.Party);

        // クエスト変数を更新する
        foreach (var variable in Cache.CacheData.QuestVariables.SelfOrEmpty())
        {
            QuestVariable.SetValue(variable.Id, variable.Value, true);
        }

        // マップアイテムを更新
        QuestMapItems = new List<MapItemCacheData>();
        if (ResumeResponse.item_info != null) // nullの可能性がある
        {
            foreach (var itemInfo in ResumeResponse.item_info)
            {
                // Only entries of type MapItem are kept. Other item types in the response are
                // ignored.
                if (itemInfo.ItemType == ItemType.MapItem)
                {
                    QuestMapItems.Add(new MapItemCacheData(itemInfo.item_id, itemInfo.item_num));
                }
            }
        }

        // 移動距離と浄化ポイントを更新
        MoveDistance = Cache.QuestStatus.MoveDistance;
        PurifyPoint = Cache.QuestStatus.PurifyPoint;

        MissionRecord = Cache.CacheData.MissionRecord ?? new QuestMissionRecordData();

        // A missing cached record or mission holder is replaced with a fresh one, and Reload runs
        // on whichever holder ends up in place.
        Missions = Cache.CacheData.Missions ?? new QuestMissionHolder(QuestData.MasterData);
        Missions.Reload();
        // On this path free action points come from the cache, not from a response as on the
        // fresh-start paths.
        QuestData.LoadFreeActionPoints(Cache.CacheData.ActionPoints.FreeMapApMasterIds);

        // quest_status is optional, so active events are set only when it is present.
        var status = ResumeResponse.quest_status;
        if (status != null)
        QuestData.SetActiveEvents(
            status.active_event_master_ids,
            status.in_schedule_event_master_id
        );
    }

    /// <summary>
    /// On a web error it writes false and leaves ResumeResponse unset. On success it stores the
    /// response and leaves result untouched.
    /// </summary>
    protected IEnumerator RequestQuestResume(Ref<bool> result)
    {
        // リクエスト
        var request = new Web.RequestQuestResume() { quest_id = QuestData.MasterData.id_ };

        // オペレーター & レスポンスコールバック登録
        var webOperator = new QuestWebOperator<ResponseQuestResume>(request);
        yield return webOperator;

        ResponseQuestResume response = webOperator.Success;
        if (webOperator.Error)
        {
            RefEx.Set<bool>(result, false);
            yield break;
        }
        ResumeResponse = response;
    }

    /// <summary>
    /// Calls to this method, argument evaluation included, are removed at compile time unless
    /// TL_DEBUG is defined.
    /// </summary>
    [Conditional("TL_DEBUG")]
    public static void DEBUG_NEW(QuestMasterData questMasterData, List<QuestCharacterData> party, ref QuestStartDataFromInterrupt result)
    {
        result = new QuestStartDataFromInterrupt(questMasterData);
        result.PartyList = party;
    }
}

/// <summary>
/// マルチ中継のクエスト開始通信の情報を保管し、クエスト開始の情報として保管。
/// </summary>
public class QuestStartDataFromMultiInterrupt : QuestStartData
{
    /// <summary>
    /// Set by the JoinRoomFailedEvent listener and reset at the start of each JoinRoom.
    /// </summary>
    private bool isJoinRoomFailed_;

    /// <summary>
    /// The resume response passed in by the caller. It may be null, in which case the cache is
    /// initialized with an empty password.
    /// </summary>
    private Web.ResponseQuestResume responseResume_;

    public QuestStartDataFromMultiInterrupt(QuestMasterData questMasterData, Web.ResponseQuestResume responseResume)
        : base(questMasterData)
    {
        responseResume_ = responseResume;
        IsUseCache = true;
    }

    public override bool IsMulstiQuest
    {
        get
        {
            return true; 
        }
    }

    public override IEnumerator StartQuest(MapCacheHolder Cache, Ref<bool> result)
    {
        MonobitNetwork.PrefabCache.Clear();

        // キャッシュの初期化
        // password が空文字列なら キャッシュを使用しない (成功判定には使用しない #42038)
        if (responseResume_ != null && responseResume_.quest_status != null)
        {
            yield return Cache.InitializeForMulti(IsUseCache, responseResume_.quest_status.password);
        }
        else
        {
            yield return Cache.InitializeForMulti(IsUseCache, string.Empty);
        }

        var cacheData = Cache.MultiCacheData;

        // 部屋に入る
        try
        {
            // 切断後に次が維持されるDisconnected Eventのみでは不十分なためHostからのイベントも併用 ※本来はEventシステム含め再設計が必要
            MapBody.GetMultiController().JoinRoomFailedEvent.AddListener(JoinRoomFailed);
            // The finally block removes the listener whichever way JoinRoom ends, including its
            // early exits.
            yield return JoinRoom(cacheData.RoomName, result);
        }
        finally
        {
            MapBody.GetMultiController().JoinRoomFailedEvent.RemoveListener(JoinRoomFailed);
        }

        if (!RefEx.Get<bool>(result))
        {
            // リクエストが失敗したら
            yield break;
        }

        // プレイヤー情報を設定
        QuestPlayerId = cacheData.QuestPlayerId;

        // パーティ情報をpasswordを使用せずに、キャッシュの状態から更新する
        SetRestorePartyList(responseResume_);
        // Unlike the single-player resume, this path restores no variables, map items, mission
        // holder or free action points.
        SetResorePartyStatus(cacheData.Party);

        // 移動距離と浄化ポイントを更新
        MoveDistance = Cache.QuestStatus.MoveDistance;
        PurifyPoint = Cache.QuestStatus.PurifyPoint;

        MissionRecord = cacheData.MissionRecord ?? new QuestMissionRecordData();

        // A null responseResume_, as DEBUG_NEW creates, leaves the active events unset.
        var status = responseResume_ != null ? responseResume_.quest_status : null;
        if (status != null)
        QuestData.SetActiveEvents(
            status.active_event_master_ids,
            status.in_schedule_event_master_id
        );
    }

    private IEnumerator JoinRoom(string roomName, Ref<bool> result)
    {
        // Reset so that a failure left from an earlier attempt does not end this wait at once.
        isJoinRoomFailed_ = false;

        // 通信に成功していない時は強制的に終了させる
        if(!MonobitNetwork.isConnect)
        {
            RefEx.Set<bool>(result, false);
            yield break;
        }

        //              ルームの存在チェック
        // ----------------------------------------------
        // 最初に受け取った部屋の名前をキーとして入室した部屋があるか確認
        // 同じ名前の部屋がなければ同期を中断
        RoomData room = MonobitNetwork.GetRoomData().FirstOrDefault(r => (r.name == roomName));
        // Without a room of the cached name in the room list, the join is abandoned before
        // SetRoomName is called.
        if (room == null)
        {
            RefEx.Set<bool>(result, false);
            yield break;
        }

        // 入ろうとしている部屋の名前を Network の roomname にセット
        MapBody.GetMultiController().SetRoomName(roomName);

        MonobitNetwork.JoinRoom(room.name);
        // Waits until the client is in the room or JoinRoomFailed has fired.
        yield return new WaitWhile(() => !isJoinRoomFailed_ && !MonobitNetwork.inRoom);

        if(isJoinRoomFailed_)
        {
            // 部屋へ入れなかった場合
            RefEx.Set<bool>(result, false);
            yield break;
        }

        // A resume must rejoin as a guest, so ending up as host counts as failure.
        if (MonobitNetwork.isHost)
        {
            // ホストは入れない
            RefEx.Set<bool>(result, false);
            yield break;
        }

        // 成功するとResult.Successフラグが残りフェイズ移動する
        yield break;
    }

    private void JoinRoomFailed()
    {
        isJoinRoomFailed_ = true;
    }

    /// <summary>
    /// Builds an instance with no resume response, so StartQuest initializes the cache with an
    /// empty password and sets no active events.
    /// </summary>
    public static void DEBUG_NEW(QuestMasterData questMasterData, List<QuestCharacterData> party, ref QuestStartDataFromMultiInterrupt res)
    {
        res = new QuestStartDataFromMultiInterrupt(questMasterData, null);
        res.PartyList = party;
        res.IsUseCache = true;
    }
}

/// <summary>
/// サリー情報を保管しクエスト開始を行う。
/// </summary>
public class QuestStartDataFromMultiSally : QuestStartData
{
    /// <summary>
    /// Fresh multiplayer start. Party, helper and room id come from the caller, and IsUseCache is
    /// false because no earlier state is restored.
    /// </summary>
    public QuestStartDataFromMultiSally(QuestMasterData questMasterData,
        List<QuestCharacterData> partyList, int partyNo, HelperData helper, string roomUniqueId, int playerId, List<AssistCharacterData> assistCharaList = null)
        : base(questMasterData)
    {
        QuestPlayerId = playerId;
        PartyList = partyList;
        AssistCharaList = assistCharaList;
        Helper = helper;
        RoomUniqueId = roomUniqueId;
        PartyIndex = partyNo;

        IsUseCache = false;
    }

    int PartyIndex { get; set; }
    string RoomUniqueId { get; set; }


    public override bool IsMulstiQuest
    {
        get { return true; }
    }

    public override IEnumerator StartQuest(MapCacheHolder Cache, Ref<bool> result)
    {
        // PhotonView(PhotonNetwork) の削減をスタート地点でリセット
        MonobitNetwork.PrefabCache.Clear();

        // Connection, room membership and the multi controller must all be available. On success
        // the room name is taken from the room already joined.
        if (!MonobitNetwork.isConnect || !MonobitNetwork.inRoom || !MapBody.GetMultiController())
        {
            // 接続が再確立できてない時は生成を止めてエラー表示
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId("ConnectionErrorDiagTitle", "MultiCreateFailedQuestForDisconnectRoom");
            RefEx.Set<bool>(result, false);
            yield break;
        }
        // 入室しているネットワークルーム名をセットする
        MapBody.GetMultiController().SetRoomName(MonobitNetwork.room.name);

        Ref<Location> location = new Ref<Location>();
        Ref<bool> locationResult = new Ref<bool>();
        yield return Geometry.WaitForGetGpsWithDialog(10, location, locationResult);

        // Without a location, an error dialog is shown and the quest is finished as StartFailed
        // before any server request is sent.
        if (locationResult == false)
        {
            // 位置情報を取得できなかったので抜ける
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId("UnknownErrorDiagTitle", "MultiCreateFailedMap");
            SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.StartFailed);
            RefEx.Set<bool>(result, false);
            yield break;
        }

        // The server is told whether this client is the room host. The helper is sent as separate
        // player and yaorozu parts.
        RequestMultiQuestStart request = new RequestMultiQuestStart()
        {
            quest_id = QuestData.MasterData.id_,
            yaorozu_party_id = PartyIndex,
            start_longitude = RefEx.Get<Location>(location).longitude_,
            start_latitude = RefEx.Get<Location>(location).latitude_,
            room_unique_id = RoomUniqueId,
            is_host = MonobitNetwork.isHost,
            helper_player_info = Helper.MakeWebPlayer(),
            helper_yaorozu_info = Helper.MakeWebYaorozu(),
        };

        // オペレーターを作成 & レスポンスをコールバックへ設定
        var webOperator = new QuestWebOperator<ResponseMultiQuestStart>(request);
        yield return webOperator;

        // Only after a successful response does it save the quest type and initialize the cache
        // with the returned password. It then stores room id and player id in the cache before
        // OnAfterCacheInit runs.
        if (webOperator.Error)
        {
            RefEx.Set<bool>(result, false);
            yield break;
        }

        // レスポンス
        var response = webOperator.Success;

        // クエスト大分類を記録
        Singleton<LocalSaveData.Body>.Instance.LastQuestLargeType
            = QuestLargeType.Multi;

        // キャッシュを初期化
        yield return Cache.InitializeForMulti(IsUseCache, response.password);

        // キャッシュ情報を保存
        Cache.MultiCacheData.SetRoomData(RoomUniqueId, QuestPlayerId);

        // 各処理
        OnAfterCacheInit(Cache, response.free_map_action_points, response.active_events);
    }
}

/// <summary>
/// クエスト情報を保管しクエスト開始を行う。
/// </summary>
public class QuestStartDataFromSally : QuestStartData
{
    /// <summary>
    /// Fresh single-player start. Cache use is off because nothing is restored.
    /// </summary>
    public QuestStartDataFromSally(QuestMasterData questMasterData, List<QuestCharacterData> partyList, int partyNo, HelperData helper, List<AssistCharacterData> assistCharaList = null)
        : base(questMasterData)
    {
        PartyList = partyList;
        AssistCharaList = assistCharaList;
        Helper = helper;
        PartyIndex = partyNo;

        IsUseCache = false;
    }

    int PartyIndex { get; set; }


    /// <summary>
    /// Helper is dereferenced here for both helper fields, so it has to be set before StartQuest.
    /// </summary>
    private RequestQuestStart CreateQuestStartRequest(Location startLocation, string eventQuestMode)
    {
        var request = new RequestQuestStart()
        {
            quest_id = this.QuestData.MasterData.id_,
            yaorozu_party_id = PartyIndex,
            start_longitude = startLocation.longitude_,
            start_latitude = startLocation.latitude_,
            helper_player_info = this.Helper.MakeWebPlayer(),
            helper_yaorozu_info = this.Helper.MakeWebYaorozu(),
            event_quest_mode = eventQuestMode,
        };
        return request;
    }

    public override IEnumerator StartQuest(MapCacheHolder Cache, Ref<bool> result)
    {
        Ref<Location> location = new Ref<Location>();
        Ref<bool> locationResult = new Ref<bool>();
        yield return Geometry.WaitForGetGpsWithDialog(10, location, locationResult);
        if (locationResult == false)
        {
            // 位置情報を取得できなかったので抜ける
            SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.StartFailed);
            RefEx.Set<bool>(result, false);
            yield break;
        }

        // Indexed by the cast DifficultyId, so only ids 0 to 2 map to a mode; difficulty 1 sends
        // "hard".
        string[] eventQuestModes =
        {
            "normal",
            "hard",
            "very hard",
        };
        var request = CreateQuestStartRequest(location, eventQuestModes[(int)QuestData.DifficultyId]);

        var webOperator = new QuestWebOperator<ResponseQuestStart>(request);
        yield return webOperator;

        if (webOperator.Error)
        {
            RefEx.Set<bool>(result, false);
            yield break;
        }

        // レスポンス
        var response = webOperator.Success;

        // クエスト大分類を記録
        Singleton<LocalSaveData.Body>.Instance.LastQuestLargeType
            = QuestLargeType.Single;

        // The cache is initialized with the start response's password before OnAfterCacheInit
        // writes the party into it.
        yield return Cache.Initialize(IsUseCache, response.password);

        OnAfterCacheInit(Cache, response.free_map_action_points, response.active_events);

        // キャッシュ情報を保存
        Cache.CacheData.SetFreeActionPointMasterIds(response.free_map_action_points);
        // The free action point ids stored just above are the ones the single-player resume reads
        // back through FreeMapApMasterIds. SaveIfRequested runs last, after every cache write.
        Cache.CacheData.SaveIfRequested();
    }
}
