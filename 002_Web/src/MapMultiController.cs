/*
 * Drives a map quest's multiplayer session over MonobitNetwork. Network callbacks from the
 * MunMonoBehaviour base are passed on to UniRx subjects and UnityEvents, and gameplay messages go
 * to a MapMultiOperator created inside the room. Initialize must run while connected and in a room
 * to create that operator; until then, and again after a disconnect clears Operator, most Send
 * methods do nothing. Replies from the host land in Storage queues or in the nullable result
 * properties, which waiting coroutines poll while watching the host ID. Disconnect callbacks lead
 * to ShowDisConnectDialog, which runs at most one retry-or-quit dialog coroutine that reconnects,
 * rebuilds the operator and restores state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using PelnoTia;
using UniRx;
using UniRx.Triggers;
using Web;



public class MapMultiController : MunMonoBehaviour
{
    public const int MaxPlayerNum = 4;
    /// <summary>
    /// Passed to MonobitNetwork.ConnectServer when the disconnect dialog reconnects to the server.
    /// </summary>
    public const string ServerVersion = "StarlingMonobitVersion";
    /// <summary>
    /// Name of the SQL lobby that OnConnectedToServer joins after every successful server
    /// connection.
    /// </summary>
    public const string LobbyName = "StarlingMonobitLobby";

    /// <summary>
    /// Quest players keyed by quest player ID, not by Monobit ID. Each entry holds the Monobit ID
    /// and the active time used for kicks, notifications and reward routing. RestorePlayers
    /// replaces the whole dictionary.
    /// </summary>
    private Dictionary<int, MapMonobitPlayerData> players_ = new Dictionary<int, MapMonobitPlayerData>();
    /// <summary>
    /// Standby room info keyed by the action point local variable unique ID. It is cleared on a
    /// host change and whenever a disconnect dialog is requested.
    /// </summary>
    private Dictionary<int, MapSendStandbyRoomList> standbyRoomList_ = new Dictionary<int, MapSendStandbyRoomList>();
    private bool isSuccessCreateHostActionPoint_ = true;
    private UnityEvent hostChangedEvent_ = new UnityEvent();
    private UnityEvent joinRoomFailedEvent_ = new UnityEvent();
    private MapMultiSendUnRecievedDropHistory unRecievedDropHistory_ = new MapMultiSendUnRecievedDropHistory();
    /// <summary>
    /// Room that reconnection rejoins; it stays null until SetRoomName is called.
    /// </summary>
    private string roomName_ = null;
    /// <summary>
    /// Emits true when the disconnect dialog ends in a successful reconnection and false when it
    /// ends any other way. Waiting coroutines such as SendLockAction subscribe to it so they can
    /// stop.
    /// </summary>
    private Subject<bool> onCloseDisconnectDialogSubject_ = new Subject<bool>();
    private Subject<Unit> onOpenDisconnectDialogSubject_ = new Subject<Unit>();
    private Subject<DisconnectCause> onConnectToServerFailedSubject_ = new Subject<DisconnectCause>();
    private Subject<DisconnectCause> onConnectionFailtSubject_ = new Subject<DisconnectCause>();
    private Subject<Unit> onDisconnectFromServerSubject_ = new Subject<Unit>();
    private Subject<MonobitPlayer> onOtherPlayerDisconnectedSubject_ = new Subject<MonobitPlayer>();
    private Subject<MonobitPlayer> onOtherPlayerConnectedSubject_ = new Subject<MonobitPlayer>();
    private Subject<MonobitPlayer> onHostChangedSubject_ = new Subject<MonobitPlayer>();
    private Subject<Unit> onConnectedToServerSubject_ = new Subject<Unit>();
    private Subject<Unit> onJoinedLobbySubject_ = new Subject<Unit>();
    private Subject<Unit> onJoinRoomFailedSubject_ = new Subject<Unit>();
    private Subject<Unit> onJoinedRoomSubject_ = new Subject<Unit>();
    private Subject<Unit> onLeftRoomSubject_ = new Subject<Unit>();
    /// <summary>
    /// Running dialog coroutine. While it is non-null, ShowDisConnectDialog won't start a second
    /// dialog and the per-frame watchdog counts the frame as connected.
    /// </summary>
    private IEnumerator disconnectCoroutine_ = null;
    private MapMultiRpcRecievedData storage_ = null;
    /// <summary>
    /// Filled on first access to Proxy, which reuses or adds the component on this GameObject.
    /// </summary>
    private CoroutineProxy cachedProxy_ = null;

    // 「IsConnect」と「InRoom」が両方trueである状態。通信再開に必要な最低条件である。
    public static bool IsConnectInRoom
    {
        get
        {
            return MonobitNetwork.isConnect && MonobitNetwork.inRoom;
        }
    }

    public Dictionary<int, MapMonobitPlayerData> Players { get { return players_; } private set { players_ = value; } }
    public int PlayerId { get; private set; }
    public Dictionary<int, MapSendStandbyRoomList> StandbyRoomList { get { return standbyRoomList_; } set { standbyRoomList_ = value; } }
    private MapMultiOperator Operator { get; set; }
    public BattleMultiOperator BattleOperator { get; private set; }
    /// <summary>
    /// SendLockAction resets this to null and waits until it is given a value; true becomes Success
    /// and false becomes OtherPlayerOwned.
    /// </summary>
    public bool? IsLockResult { get; set; }                     // ロック通信結果の格納用
    public bool? IsJoinStandbyRoomResult { get; set; }          // 待機所参加通信結果の格納用
    public bool IsSuccessCreateHostActionPoint { get { return isSuccessCreateHostActionPoint_; } set { isSuccessCreateHostActionPoint_ = value; } }
    /// <summary> ホスト変更時に呼び出すコールバック </summary>
    public UnityEvent HostChangedEvent { get { return hostChangedEvent_; } }
    /// <summary> ルームへの参加に失敗したイベント </summary>
    public UnityEvent JoinRoomFailedEvent { get { return joinRoomFailedEvent_; } }
    /// <summary>
    /// The queue holder is created lazily on first access and kept afterwards.
    /// </summary>
    public MapMultiRpcRecievedData Storage { get { return storage_ ?? (storage_ = new MapMultiRpcRecievedData()); } }
    public MapMultiSendUnRecievedDropHistory UnRecievedDropHistory { get { return unRecievedDropHistory_; } set { unRecievedDropHistory_ = value; } }
    /// <summary>
    /// Set whenever a disconnect dialog is requested, and cleared only after rejoining both the
    /// server and the room succeeds.
    /// </summary>
    public bool IsConnectFailed { get; private set; }

    // 切断ダイアログを閉じた際に通知されるObservable
    // 引数は、 true ならリトライ、false で中断を意味する。
    public IObservable<bool> OnCloseDisconnectDialogAsObservable()
    {
        return onCloseDisconnectDialogSubject_.AsObservable();
    }

    // 切断ダイアログを開いた際に通知されるObservable
    public IObservable<Unit> OnOpenDisconnectDialogAsObservable()
    {
        return onOpenDisconnectDialogSubject_.AsObservable();
    }

    public bool IsDisconnectDialogOpening { get { return disconnectCoroutine_ != null; } }
    /// <summary>
    /// Guards the one-time subscriptions in Initialize. Reconnection calls Initialize again, and
    /// without this guard it would stack duplicate Update and timer handlers.
    /// </summary>
    private bool IsFirstInitialized { get; set; }

    /// <summary>
    /// サーバに接続失敗した際に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<DisconnectCause> OnConnectToServerFailedAsObservable()
    {
        return onConnectToServerFailedSubject_.AsObservable();
    }

    /// <summary>
    /// サーバとの通信が切れた時の通信エラーで呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<DisconnectCause> OnConnectionFailAsObservable()
    {
        return onConnectionFailtSubject_.AsObservable();
    }

    /// <summary>
    /// サーバから切断された際に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<Unit> OnDisconnectFromServerAsObservable()
    {
        return onDisconnectFromServerSubject_.AsObservable();
    }

    /// <summary>
    /// ほかのユーザーが切断された際に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<MonobitPlayer> OnOtherPlayerDisconnectedAsObservable()
    {
        return onOtherPlayerDisconnectedSubject_.AsObservable();
    }

    /// <summary>
    /// 他ユーザーが入室した際に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<MonobitPlayer> OnOtherPlayerConnectedAsObservable()
    {
        return onOtherPlayerConnectedSubject_.AsObservable();
    }

    /// <summary>
    /// ホストが変更された際に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<MonobitPlayer> OnHostChangedAsObservable()
    {
        return onHostChangedSubject_.AsObservable();
    }

    /// <summary>
    /// サーバ接続成功時に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<Unit> OnConnectedToServerAsObservable()
    {
        return onConnectedToServerSubject_.AsObservable();
    }

    /// <summary>
    /// ロビーに参加した際に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<Unit> OnJoinedLobbyAsObservable()
    {
        return onJoinedLobbySubject_.AsObservable();
    }

    /// <summary>
    /// ルーム参加失敗時に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<Unit> OnJoinRoomFailedAsObservable()
    {
        return onJoinRoomFailedSubject_.AsObservable();
    }

    /// <summary>
    /// ルーム参加成功時に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<Unit> OnJoinRoomAsObservable()
    {
        return onJoinedRoomSubject_.AsObservable();
    }

    /// <summary>
    /// ルームから退出した際に呼ばれる
    /// </summary>
    /// <returns></returns>
    public IObservable<Unit> OnLeftRoomAsObservable()
    {
        return onLeftRoomSubject_.AsObservable();
    }

    /// <summary>
    /// マイユーザー (自身) によるサーバやルームへの接続・切断失敗のイベントがいずれか流れる
    /// </summary>
    public IObservable<Unit> OnAnyConnectFailedSelfAsObservable()
    {
        // Each failure stream is reduced to Unit so that all five can be merged. The reconnect
        // loop subscribes for one attempt only, so any of these events marks that attempt as
        // failed.
        var onConnectToServerFailed = OnConnectToServerFailedAsObservable().AsUnitObservable();
        var onJoinRoomFailed = OnJoinRoomFailedAsObservable();
        var onConnectFail = OnConnectionFailAsObservable().AsUnitObservable();
        var onDisconnect = OnDisconnectFromServerAsObservable();
        var onLeftRoom = OnLeftRoomAsObservable();

        return Observable.Merge(onConnectToServerFailed, onJoinRoomFailed, onConnectFail, onDisconnect, onLeftRoom);
    }

    private CoroutineProxy Proxy
    {
        get
        {
            return cachedProxy_ ?? (cachedProxy_ = gameObject.GetOrAddComponent<CoroutineProxy>());
        }
    }


    void Start()
    {
        // -1 means no quest player ID has been assigned yet; Initialize overwrites it only when
        // connected and in a room.
        PlayerId = -1;
    }


    void OnDestroy()
    {
        // The operator was created with MonobitNetwork.Instantiate, so it is destroyed through
        // MonobitNetwork as well.
        if (Operator != null)
        {
            MonobitNetwork.Destroy(Operator.gameObject);
        }
    }


    // 通信オブジェクトを生成
    public IEnumerator Initialize(int playerId, IEnumerable<QuestCharacterData> partyList)
    {
        // When not in a room, no network object is created, but the one-time subscriptions below
        // are still set up.
        if (MonobitNetwork.isConnect && MonobitNetwork.inRoom)
        {
            PlayerId = playerId;
            // Instantiates the networked prefab in the room; the map operator and the battle
            // operator are both components of it. It is parented under this object and keeps its
            // local transform.
            GameObject operatorObj = MonobitNetwork.Instantiate("MapMonobitNetwork", Vector3.zero, Quaternion.identity, 0);
            operatorObj.transform.SetParent(transform, false);
            Operator = operatorObj.GetComponent<MapMultiOperator>();
            BattleOperator = operatorObj.GetComponent<BattleMultiOperator>();
            // What the battle operator receives is kept in the holder, which stays with the map over its battles.
            gameObject.GetOrAddComponent<BattleMultiOperatorHolder>();
            // The first party member's character master ID is sent as this player's data and also
            // passed to the chat log setup.
            var charaId = partyList.FirstOrDefault().N(p => p.CharaData.MasterId);
            SendMonobitPlayerData(charaId);
            MultiChatLogs.Setup(Operator, PlayerId, LoadUserData.Player.PlayerId.ToString(), LoadUserData.Player.Name, charaId);
        }
        // Three subscriptions are made once: a per-frame update call, a one-second timer that
        // ignores time scale, and a watchdog. During an unfinished multi quest, the watchdog gives
        // each frame 1 when it is not both connected and in a room while no dialog runs, and 0
        // otherwise. It shifts that value into a 4-bit history and opens the dialog when all four
        // bits are set. For example, the frames 1,1,1,0 give 0b1110 and nothing happens; after one
        // more 1 the history reaches 0b1111 and the dialog opens.
        if (!IsFirstInitialized)
        {
            // 常時Update処理
            this.UpdateAsObservable().Subscribe(_ =>
            {
                // Rpc
                Mrs.mrs_update();
            });
            // 経過時間に応じた更新
            Observable.Interval(System.TimeSpan.FromSeconds(1d), Scheduler.MainThreadIgnoreTimeScale).Subscribe(_ => UpdateTimer()).AddTo(this);
            // マルチクエスト中に未接続状態が続いたら切断ダイアログを表示する
            this.UpdateAsObservable()
                .Where(_ => MapBody.Available && MapBody.IsMultiQuest && !MapBody.IsQuestFinished)
                .Select(_ => !IsConnectInRoom && disconnectCoroutine_ == null ? 1 : 0)
                // 直近のフレームの状態をビットテーブルに変換する
                // 4フレーム連続で未接続ならダイアログを表示する
                .Scan((acc, current) => (acc << 1 | current) & 0xf)
                .Where(table => (table & 0xf) == 0xf)
                .Subscribe(x => ShowDisConnectDialog(false));

            IsFirstInitialized = true;
        }
        // Yields once so that callers can chain this with yield return, even though all of the
        // work above is synchronous.
        yield return null;
    }


    // Roomの生成に使うIDをセット
    public void SetRoomName(string roomName)
    {
        roomName_ = roomName;
    }


    // 経過時間に応じた更新
    private void UpdateTimer()
    {
        // Called once per second. Without an operator there is no session to maintain.
        if (Operator)
        {
            // The host kicks every other player whose ActiveTime is older than
            // MultiPlayerActiveWaitSecond; each tick, a non-host sends its own active-time update
            // instead.
            if (MonobitNetwork.isHost)
            {
                var now = DateTime.Now;
                foreach (var p in Players)
                {
                    // The host's own entry is skipped so that it never kicks itself.
                    if (p.Key == PlayerId)
                    {
                        continue;
                    }
                    var passedSeconds = (float)(now - p.Value.ActiveTime).TotalSeconds;
                    if (passedSeconds > MapBody.Parameter.MultiPlayerActiveWaitSecond)
                    {
                        // Finds the Monobit player by the stored Monobit ID; if that player is no
                        // longer in the list, nobody is kicked.
                        var player = MonobitNetwork.playerList.FirstOrDefault(player_ => player_.ID == p.Value.MonobitId);
                        if (player != null)
                        {
                            MonobitNetwork.Kick(player);
                        }
                    }
                }
            }
            else
            {
                Operator.SendUpdateActiveTime();
            }
        }
    }


    // 指定したアクションポイントのuniqueIdが出現する待機所情報を返す
    public MapSendStandbyRoomList GetStandbyRoom(int apLocalVariableUniqId)
    {
        // Returns null when no standby room is stored for the ID.
        return StandbyRoomList.GetValueOrDefault(apLocalVariableUniqId);
    }

    // 指定したアクションポイントのuniqueIdが出現する待機所に入っているプレイヤー情報を返す
    public List<MapSendStandbyRoomPlayerData> GetPlayersInStandbyRoom(int localVariableId)
    {
        var list = GetStandbyRoom(localVariableId);
        if (list == null)
        {
            // Returns null rather than an empty list when the room is unknown, so callers must
            // check for it.
            return null;
        }
        return list.playerList_;
    }


    // クエストに参加しているプレイヤーのデータをセットする
    public void RestorePlayers(MapSendMonobitPlayerData[] players)
    {
        // Players missing from the snapshot are dropped because a new dictionary replaces the old
        // one. Each listed player's guide action point is registered again.
        Players = new Dictionary<int, MapMonobitPlayerData>();

        foreach (var p in players)
        {
            Players[p.playerId_] = p.data_;
            SingletonBehaviour<MapGuideManager>.Instance.SetGuideActionPoint(p.guideApUniqueId_, p.playerId_);
        }
    }


    // 他のプレイヤーがホストのAPを取得し終わるまで待つ
    public IEnumerator WaitUntilRecvActionPointInfo(Ref<bool> success)
    {
        // Without an operator this finishes at once and leaves success untouched.
        if (Operator != null)
        {
            yield return Operator.WaitUntilRecvActionPointInfo(success);
        }
    }


    // ホストのAP作成に失敗したことをホストに送信する
    public void SendFailedCreateHostActionPoint()
    {
        if (Operator != null)
        {
            Operator.SendFailedCreateHostActionPoint();
        }
    }


    // APの生成処理に使うIDを送信する
    public void SendActionPointReplaceIds(MapSendReplaceActionPointIdList list)
    {
        if (Operator != null)
        {
            Operator.SendActionPointReplaceIds(list);
        }
    }


    // 変数の書き換えをリクエスト
    public void SendSetVariableRequest2Host(int variableUniqId, ValueChangeData data)
    {
        if (Operator != null)
        {
            Operator.SendChangeVariableRequest2Host(variableUniqId, data);
        }
    }


    // マップアクションの解決をホストに送信する
    public void SendMapActionSolve(int apUniqueId)
    {
        if (Operator != null)
        {
            Operator.SendMapActionSolve(apUniqueId);
        }
    }


    public void SendAddMissionRecordParam(MissionClearType type, int num)
    {
        if (Operator != null)
        {
            Operator.SendAddMissionRecordParam(type, num);
        }
    }

    
    public void SendAddMapItem(int itemId, int itemNum)
    {
        if (Operator != null)
        {
            Operator.SendAddMapItem(itemId, itemNum);
        }
    }


    public void SendAddReward(ulong sendPlayerUniqueId, Web.Reward reward)
    {
        if (Operator != null)
        {
            // Looks up the quest player ID key from the unique ID; if no player matches, the
            // reward is not sent.
            var node = Players.DefaultKeyValue();
            if (Players.TryFirst(p => p.Value.PlayerUniqueId == sendPlayerUniqueId, out node))
            {
                Operator.SendAddReward(node.Key, reward);
            }
        }
    }


    public void SendAddShopLimitNum(ItemType itemType, int itemId, int itemNum)
    {
        if (Operator != null)
        {
            Operator.SendAddShopLimitNum(itemType, itemId, itemNum);
        }
    }


    public void SendMonobitPlayerData(int charaId)
    {
        if (Operator != null)
        {
            Operator.SendMonobitPlayerData(charaId);
        }
    }


    public void SendRecruitApLocalVariableUniqId(int apLocalVariableUniqId)
    {
        if (Operator != null)
        {
            Operator.SendRecruitApLocalVariableUniqId(apLocalVariableUniqId);
        }
    }


    public void SendLockApLocalVariableUniqId(int apLocalVariableUniqId)
    {
        // A negative ID is ignored.
        if (apLocalVariableUniqId < 0)
        {
            return;
        }
        if (Operator != null)
        {
            Operator.SendLockApLocalVariableUniqId(apLocalVariableUniqId);
        }
    }


    /// <summary> アクションのロックをホストに送信し、その結果を待つ </summary>
    public IEnumerator SendLockAction(int apLocalVariableUniqId, Action<MapMultiLockActionResult> result)
    {
        // A negative ID needs no lock, so the result is Success without contacting the host.
        if (apLocalVariableUniqId < 0)
        {
            result(MapMultiLockActionResult.Success);
            yield break;
        }

        // Cleared first so that a stale answer from an earlier lock can't end this wait.
        IsLockResult = null;
        // The indicator request covers the whole wait, including any reconnection.
        using (NetworkIndicator.Request())
        {
            // 切断ダイアログで中断が選択されたら待機を打ち切る
            var interrupt = false;
            // interrupt becomes true only when the dialog closes with false; a successful retry
            // leaves it false.
            using (OnCloseDisconnectDialogAsObservable().Subscribe(retry => interrupt = !retry))
            {
                while (true)
                {
                    // Operator is null after a disconnect until reconnection runs Initialize
                    // again.
                    if (Operator == null || MonobitNetwork.host == null)
                    {
                        // 再接続による通信確立を待つ
                        yield return new WaitUntil(() => interrupt || (MonobitNetwork.host != null && Operator != null));
                    }
                    // If the operator or host is still missing after the wait, the player quit the
                    // dialog, so the result is Disconnect.
                    if (Operator == null || MonobitNetwork.host == null)
                    {
                        result(MapMultiLockActionResult.Disconnect);
                        yield break;
                    }

                    // ホストの変更を検出するためにIDを保持する
                    var hostId = MonobitNetwork.host.ID;

                    // ロック送信
                    Operator.SendLockAction(apLocalVariableUniqId);

                    // ロック判断を受け取る前にホストが抜けたら再送
                    yield return new WaitWhile(() => IsLockResult == null && MonobitNetwork.host != null && hostId == MonobitNetwork.host.ID);

                    // 決められた返信が来るまで繰り返す
                    if (IsLockResult != null)
                    {
                        // Reaching this point means an answer arrived. If the host left or changed
                        // first, IsLockResult is still null and the loop sends the lock again to
                        // the current host.
                        result(IsLockResult.Value ? MapMultiLockActionResult.Success : MapMultiLockActionResult.OtherPlayerOwned);
                        break;
                    }
                }
            }
        }
    }

    /// <summary> 待機所への参加をホストに送信し、その結果を待つ </summary>
    public IEnumerator SendJoinStandbyRoom(int apLocalVariableUniqId, int charaId, Action<MapMultiJoinStanbyRoomResult> result)
    {
        // Reset so that only a reply to this request ends the wait.
        IsJoinStandbyRoomResult = null;
        if (Operator != null)
        {
            // ホストでないなら参加メッセージを受け取ったタイミングで更新メッセージを送ることになるのでその情報は前もって削除しておく
            // ホストのときは他のユーザーが出入りする場合に最新情報として送りたいので削除しない
            if (MonobitNetwork.isHost == false && StandbyRoomList.ContainsKey(apLocalVariableUniqId) == true)
            {
                StandbyRoomList[apLocalVariableUniqId].isUpdate_ = true;
                StandbyRoomList[apLocalVariableUniqId].playerList_.Clear();
            }

            Operator.SendJoinStandbyRoom(apLocalVariableUniqId, charaId);
            // The host ID lets the wait end early if the host leaves or is replaced.
            var hostId = MonobitNetwork.host.ID;
            yield return new WaitWhile(() => IsJoinStandbyRoomResult == null && MonobitNetwork.host != null && hostId == MonobitNetwork.host.ID);     //  ホストの返信が来るまで待つ
            if (IsJoinStandbyRoomResult == true)
            {
                result(MapMultiJoinStanbyRoomResult.Success);
            }
            else
            {
                // A reply of false and no reply both arrive here. A missing or changed host gives
                // Disconnected; otherwise the result is AlreadyExecuting.
                var disconnect = MonobitNetwork.host == null || hostId != MonobitNetwork.host.ID;
                result(disconnect ? MapMultiJoinStanbyRoomResult.Disconnected : MapMultiJoinStanbyRoomResult.AlreadyExecuting);
                // If a disconnect dialog is open, the coroutine waits for it to close, so callers
                // continue only after the reconnection attempt.
                if (IsDisconnectDialogOpening)
                {
                    yield return new WaitWhile(() => IsDisconnectDialogOpening);
                }
            }
        }
    }


    /// <summary> アクションのロック解除をホストに送信する </summary>
    public void SendUnLockAction()
    {
        if (Operator != null)
        {
            Operator.SendUnlockAction();
        }
    }


    public void SendSetGuideActionPoint(int apUniqueId)
    {
        if (Operator != null)
        {
            Operator.SendSetGuideActionPoint(apUniqueId);
        }
    }


    // 宝箱開封処理
    public void SendRequestTreasure(int apUniqueId, RequestQuestActionTreasureBox request)
    {
        if (Operator != null)
        {
            Operator.SendRequestTreasure(apUniqueId, request);
        }
    }

    // 宝箱開封処理
    public void SendResponseTreasure(int playerId, MapMultiOperator.ActionResponseErrorMessage error, ResponseQuestActionTreasureBox response)
    {
        if (Operator != null)
        {
            Operator.SendResponseTreasure(playerId, error, response);
        }
    }

    public void SendRequestMultiTreasure(int apUniqueId, RequestMultiQuestActionMultiTreasureBox request)
    {
        if (Operator != null)
        {
            Operator.SendRequestMultiTreasure(apUniqueId, request);
        }
    }

    public void SendResponseMultiTreasure(int playerId, MapMultiOperator.ActionResponseErrorMessage error, ResponseMultiQuestActionMultiTreasureBox response)
    {
        if (Operator != null)
        {
            Operator.SendResponseMultiTreasure(playerId, error, response);
        }
    }

    // 採取ポイント処理
    public void SendRequestGathering(int apUniqueId, RequestQuestActionGather request)
    {
        if (Operator != null)
        {
            Operator.SendRequestGathering(apUniqueId, request);
        }
    }


    public void SendResponseGathering(int playerId, MapMultiOperator.ActionResponseErrorMessage error, ResponseQuestActionGather response)
    {
        if (Operator != null)
        {
            Operator.SendResponseGathering(playerId, error, response);
        }
    }


    // 待機所を出たことをホストに通知する
    public void SendLeaveStandbyRoom(int apLocalVariableUniqid)
    {
        if (Operator != null)
        {
            Operator.SendLeaveStandbyRoom(apLocalVariableUniqid);
        }
    }


    // クイズギミックの解答を送信する
    public void SendQuizAnswer(int roomId, MapMultiQuizAnswerData answer)
    {
        if (Operator)
        {
            Operator.SendQuizAnswer(roomId, answer);
        }
    }


    // 最終セーブ時の状態に戻す
    public IEnumerator SendRestoreDataRequest(bool comebackFromHome)
    {
        // Nothing is requested without an operator.
        if (Operator == null)
        {
            yield break;
        }
        // Waits for LoadUserData to finish loading before the request is sent.
        yield return Singleton<LoadUserData>.Instance.Load();

        // Both queues are emptied before sending so that only replies to this request are read.
        Storage.RestoreGameData.Clear();
        Storage.RestoreApData.Clear();
        Operator.SendRestoreDataRequest(comebackFromHome);

        var gameCache = new Ref<MapSendResoreData>();
        yield return Storage.RestoreGameData.WaitForRecieveData(gameCache);
        // Applies the game data using this player's ID, takes over and acknowledges the unreceived
        // drop history, then rebuilds Players from the snapshot.
        if (RefEx.Get(gameCache) != null)
        {
            MapSendResoreData cache = RefEx.Get(gameCache);
            QuestGameData data = MapBody.GetGameData();
            data.RestoreFromMultiCache(cache, PlayerId);

            UnRecievedDropHistory = cache.UnRecievedDropHistory;
            if (Operator)
            {
                Operator.SendAckUnRecievedDropItemHistory();
            }

            RestorePlayers(cache.Players);
        }

        // When coming back from home, the action point snapshot is not waited for or applied.
        if (comebackFromHome == false)
        {
            var apCache = new Ref<ActionPointCacheData>();
            yield return Storage.RestoreApData.WaitForRecieveData(apCache);
            if (RefEx.Get(apCache) != null)
            {
                var data = RefEx.Get(apCache);
                SingletonBehaviour<ActionPointManager>.Instance.N(i => i.RestoreByHost(data));
            }
        }
    }


    // 他プレイヤーのデータを非同期で更新する
    public void RequestOtherMapMonobitPlayerData()
    {
        // Starts the update only when no coroutine of this type is already running in the proxy.
        Proxy.StartIfNotWorking(CoroutineProxy.Type.RequestMapMonobitPlayerData, () => WaitForOtherMapMonobitPlayerData());
    }


    // 他プレイヤーのデータを同期で更新する
    public IEnumerator WaitForOtherMapMonobitPlayerData()
    {
        if (!Operator)
        {
            yield break;
        }
        // Cleared first so that an older reply isn't read as the answer to this request.
        Storage.MapMonobitPlayerDataList.Clear();
        Operator.SendRequestMapMonobitPlayerData();

        var result = new Ref<MapMultiMonobitPlayerDataList>();
        yield return Storage.MapMonobitPlayerDataList.WaitForRecieveData(result);

        MapSendMonobitPlayerData[] players = RefEx.Get(result).Players;
        // This player's own entry is left as it is; other players are added or overwritten, and
        // players missing from the reply are kept.
        foreach (var p in players.SelfOrEmpty().Where(x => x.playerId_ != PlayerId))
        {
            Players[p.playerId_] = p.data_;
        }
    }


    // リージョン検索をホストに依頼
    public void SendRegion(Location region)
    {
        if (Operator != null)
        {
            Operator.SendRegion(region);
        }
    }


    public IEnumerator WaitForReciveRegion(Ref<bool> success, Ref<Location> result)
    {
        // Skips the first send because SendRegion has already asked the host. Each attempt waits
        // up to 5 seconds, and a timeout asks the player whether to retry.
        yield return WaitForRequest(MapMultiOperator.Request2Host.CenterOfRegion, Storage.MapRegion, success, result, 5f, true);
    }


    // 指定の場所にスポーンさせるミッションのインデックスリストをホストに送る
    public void SendMissionIndices(int[] indices)
    {
        Operator.N(o => o.SendMissionIds(indices));
    }


    // 指定の場所にスポーンさせるミッションのインデックスリストをホストから受け取る
    public IEnumerator WaitForMissionIndices(Ref<bool> success, Ref<int[]> result)
    {
        // Skips the first send, and each attempt waits up to 10 seconds before asking whether to
        // retry.
        yield return WaitForRequest(MapMultiOperator.Request2Host.MissionIndices, Storage.MissionIndices, success, result, 10f, true);
    }


    public void SendFreeMissionChange2Others(FreeMissionChangeRequest[] requests)
    {
        if (Operator)
        {
            Operator.SendRequestChangeFreeMission2Others(new MultiSendChangeFreeMissionList(requests));
        }
    }


    public void SendFreeMissionRecord(QuestMissionHolder.FreeMissionRecord freeMissions)
    {
        if (Operator)
        {
            Operator.SendFreeMissionRecord(freeMissions);
        }
    }


    private IEnumerator WaitForDynamicActionPointSpawnRequest(MapDynamicCandidateSearchOption option)
    {
        // The sequence number tags this request, so the result matching this player and this
        // number can be picked out from all stored results.
        var sequenceNo = MapBody.GetMultiCacheData().GetRpcSequenceNo();
        Func<bool> waitUntil = () =>
        {
            return Storage.DynamicApSpawnResult.Contents.Any(x => x.identifier_.Equals(PlayerId, sequenceNo));
        };
        // Sends the request and waits up to 10 seconds; on a timeout the same sequence number is
        // sent again, repeating until a matching result is stored.
        while (!waitUntil())
        {
            Operator.N(x => x.SendRequest2HostDynamicActionPointSpawn(option, sequenceNo));
            yield return new WaitUntilWithTimeLimit(waitUntil, 10f);
        }
    }


    public void RequestDynamicActionPointSpawn(MapDynamicCandidateSearchOption option)
    {
        // The retry loop runs on this behaviour, so it stops if this object is destroyed or its
        // GameObject is deactivated.
        StartCoroutine(WaitForDynamicActionPointSpawnRequest(option));
    }


    public void SendDynamicActionPointSpawnResult(MapSendDynamicSpawnActionPointData result)
    {
        if (!Operator)
        {
            return;
        }
        // A null result is not sent.
        if (result == null)
        {
            return;
        }
        Operator.N(o => o.SendDynamicActionPointSpawnResult(result));
    }
    /// <summary>
    /// 直レイドで回復帰還してこないプレイヤーを帰還したことにして途中で抜ける演出を出すためのパケット送信
    /// </summary>
    public void SendRetire()
    {
        if (Operator)
        {
            Operator.SendRetire();
        }
    }

    // MunMonoBehaviour コールバック

    public override void OnDisconnectedFromServer()
    {
        base.OnDisconnectedFromServer();
        // Subscribers are notified before Operator is cleared and the dialog is requested.
        onDisconnectFromServerSubject_.OnNext(Unit.Default);

        Operator = null;
        ShowDisConnectDialog(false);
    }

    public override void OnConnectToServerFailed(DisconnectCause cause)
    {
        base.OnDisconnectedFromServer();
        onConnectToServerFailedSubject_.OnNext(cause);

        Operator = null;
        ShowDisConnectDialog(false);
    }

    public override void OnOtherPlayerDisconnected(MonobitPlayer otherPlayer)
    {
        onOtherPlayerDisconnectedSubject_.OnNext(otherPlayer);

        // Matches the disconnected Monobit player to a quest player. A player with no match only
        // raises the event.
        var node = Players.DefaultKeyValue();
        if (Players.TryFirst(p => p.Value.MonobitId == otherPlayer.ID, out node))
        {
            int questPlayer = node.Key;

            // 使っていた画像は解放する
            Players[questPlayer].N(p => p.Clear());

            // 途中離脱の通知
            MapNotification.NotificateMulti(questPlayer, Players[questPlayer].PlayerName, MapMultiNotification.MultiType.Disconnect, Players[questPlayer].IsRetire);

            // 待機所の送信情報からも途中離脱した人の情報を削除
            foreach (var list in StandbyRoomList.Values)
            {
                list.isUpdate_ = true;      // 削除することによる表示情報の更新通知
                list.playerList_.RemoveAll(d => d.playerId_ == questPlayer);
            }
        }

        base.OnOtherPlayerDisconnected(otherPlayer);
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);
        onConnectionFailtSubject_.OnNext(cause);

        Operator = null;
        ShowDisConnectDialog(false);
    }

    public override void OnOtherPlayerConnected(MonobitPlayer newPlayer)
    {
        onOtherPlayerConnectedSubject_.OnNext(newPlayer);

        var node = Players.DefaultKeyValue();
        if (Players.TryFirst(p => p.Value.MonobitId == newPlayer.ID, out node))
        {
            // Resets a returning player's active time so that the host's timer doesn't kick them
            // right away.
            node.Value.ActiveTime = DateTime.Now;
        }

        // 他キャラクターの位置情報を強制的に更新する
        if (SingletonBehaviour<MapCharacterModelManager>.IsValid)
        {
            var otherCharacter = SingletonBehaviour<MapCharacterModelManager>.Instance.OtherCharacter;
            if (otherCharacter != null)
            {
                var locationView = otherCharacter.GetComponent<MonobitLocationView>();
                if (locationView != null)
                {
                    locationView.ForceUpdate();
                }
            }
        }
        base.OnOtherPlayerConnected(newPlayer);
    }

    public override void OnHostChanged(MonobitPlayer newHost)
    {
        base.OnHostChanged(newHost);
        onHostChangedSubject_.OnNext(newHost);

        // 待機所の情報をクリア
        StandbyRoomList.Clear();

        // Standby info is cleared before the listeners run, so handlers see an empty list.
        hostChangedEvent_.Invoke();


        // ホストになった際に、アクティブ時間を更新して再度経過時間で削除されないようにリセット
        if (MonobitNetwork.isHost)
        {
            foreach (var player in Players)
            {
                player.Value.ActiveTime = DateTime.Now;
            }
        }


        // 接続開始前にホストが変わった場合
        if (SingletonBehaviour<MapBody>.IsValid && !SingletonBehaviour<MapBody>.Instance.IsStarted)
        {
            // If the map hasn't started yet, the join-failed message is shown and the quest ends
            // with ForceQuit.
            SingletonBehaviour<TopDialogManager>.Instance.HideAllDialog();
            SingletonBehaviour<TopDialogManager>.Instance.OnShowOkWithId
                ("ConnectionErrorDiagTitle",
                 "MultiErrorJoinRoomFailed"
                 );

            SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.ForceQuit);
        }
    }

    public override void OnConnectedToServer()
    {
        base.OnConnectedToServer();
        onConnectedToServerSubject_.OnNext(Unit.Default);

        // Joins the named SQL lobby explicitly; the reconnection path turns autoJoinLobby off
        // before it connects.
        MonobitNetwork.JoinLobby(new LobbyInfo { Kind = LobbyKind.SQLLobby, Name = LobbyName });
    }

    public override void OnJoinedLobby()
    {
        base.OnJoinedLobby();

        // Operator is dropped on entering the lobby, so Send calls do nothing until Initialize
        // runs after a room is joined again.
        Operator = null;
    }

    public override void OnJoinRoomFailed(object[] codeAndMsg)
    {
        base.OnJoinRoomFailed(codeAndMsg);
        onJoinRoomFailedSubject_.OnNext(Unit.Default);

        // true marks a room failure, so a failed retry also invokes JoinRoomFailedEvent.
        ShowDisConnectDialog(true);
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
        onJoinedRoomSubject_.OnNext(Unit.Default);
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        onLeftRoomSubject_.OnNext(Unit.Default);

        // No dialog is shown when the room is left after the quest has finished.
        if (!MapBody.IsQuestFinished)
        {
            ShowDisConnectDialog(false);
        }
    }

    // プレイヤー間でアイテム情報を同期しているか
    public static bool IsSyncMapItem(int itemId)
    {
        // Outside a valid map with a multi connection, no item is treated as synced.
        if (!(SingletonBehaviour<MapBody>.IsValid && MapBody.IsMultiConnect))
        {
            return false;
        }

        var node = MapBody.GetGameData().GetMapItem(itemId);
        var masterData = node.N(i => i.MasterData);
        // Falls back to loading the master data when the item isn't in the game data; an item with
        // no master data counts as not synced.
        if (masterData == null)
        {
            masterData = MapItemMasterData.Load(itemId);
            if (masterData == null)
            {
                return false;
            }
        }

        return MapItemProperty.IsMultiSyncItem(masterData.Type);
    }

    //-------------------------------------------
    // private
    //-------------------------------------------

    private void OnShowDisconnectDialog()
    {
        // 待機所の表示情報をクリア
        if (StandbyRoomList != null)
        {
            StandbyRoomList.Clear();
        }
    }


    // ダイアログ表示
    private void ShowDisConnectDialog(bool isRoomFailed)
    {
        // 接続失敗状態にする
        IsConnectFailed = true;
        // Standby info is cleared even when no dialog ends up being shown.
        OnShowDisconnectDialog();

        // クエスト終了後は表示しない
        if (!MapBody.IsQuestFinished)
        {
            // Only one dialog coroutine runs at a time. Its completion callback clears the field
            // so that a later disconnect can open another dialog.
            if (disconnectCoroutine_ == null)
            {
                disconnectCoroutine_ = OnDisconnectDialog(isRoomFailed);
                this.StartCoroutine(disconnectCoroutine_, () =>
                {
                    disconnectCoroutine_ = null;
                });
            }
        }
    }

    // 切断ダイアログを表示し、リトライが選択されたらサーバとルームへの再接続を行う
    private IEnumerator WaitUntilRetryConnectingWithDialog(Ref<bool> success)
    {
        // result is true for Retry (button index 1) and false for the back-to-title button; it
        // ends up in success.
        var result = true;
        do
        {
            NetworkIndicator.SetActive(false);

            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNoWithId(
                "ConnectionErrorDiagTitle",
                "MultiErrorJoinRoomFailed",
                index => result = index == 1,
                "RetryDiagBtnText",
                "BackTitleDiagBtnText"
            );
            if (!result)
            {
                break;
            }

            NetworkIndicator.SetActive(true);

            // Reconnects to the server only if that connection was lost. Any failure event during
            // the attempt restarts the loop, which shows the dialog again.
            if (!MonobitNetwork.isConnect)
            {
                bool failedToJoinLobby = false;
                using (OnAnyConnectFailedSelfAsObservable().Subscribe(_ => { failedToJoinLobby = true; }))
                {
                    MunServerSettings.Apply();
                    MonobitNetwork.autoJoinLobby = false; // ロビーへの自動参加を行わない
                    MonobitNetwork.ConnectServer(ServerVersion);
                    yield return new WaitUntil(() => MonobitNetwork.isConnect || failedToJoinLobby);
                }
                if (failedToJoinLobby)
                {
                    // continue jumps to the while check. result is still true and the connection
                    // isn't complete, so the dialog opens again.
                    continue;
                }
            }

            // Rejoins the room name stored by SetRoomName.
            if (!MonobitNetwork.inRoom)
            {
                bool failedToJoinRoom = false;
                using (OnAnyConnectFailedSelfAsObservable().Subscribe(_ => { failedToJoinRoom = true; }))
                {
                    MonobitNetwork.JoinRoom(roomName_);
                    yield return new WaitUntil(() => MonobitNetwork.inRoom || failedToJoinRoom);
                }
                if (failedToJoinRoom)
                {
                    continue;
                }
            }

            // 再接続に成功した
            IsConnectFailed = false;

            NetworkIndicator.SetActive(false);
            // If the quest finished meanwhile, the loop stops with false, and the caller treats it
            // as a failed retry.
            if (MapBody.GameState == MapGameState.Finish)
            {
                result = false;
                break;
            }
            NetworkIndicator.SetActive(true);

            // Waits for the map before Initialize recreates the operator. The state is then
            // requested from the host with comebackFromHome false, so action points are restored
            // too.
            if (MapBody.Available == false)
            {
                yield return new WaitUntil(() => MapBody.Available);
            }

            // 通信オブジェクトを再生成する
            yield return Initialize(PlayerId, MapBody.GetGameData().PartyList);

            yield return SendRestoreDataRequest(false);

            if (SingletonBehaviour<MapCharacterModelManager>.IsValid == false)
            {
                yield return new WaitUntil(() => SingletonBehaviour<MapCharacterModelManager>.IsValid == true);
            }
            // Recreates the other character using the first party member's master ID.
            SingletonBehaviour<MapCharacterModelManager>.Instance.CreateOtherCharacter(MapBody.GetGameData().PartyList[0].CharaData.MasterId, PlayerId);

            NetworkIndicator.SetActive(false);
        } while (result == true && !(MonobitNetwork.inRoom && MonobitNetwork.isConnect));   // 接続できるまでリトライする

        success.Set(result);
    }

    // 切断時のダイアログ表示と再接続処理
    private IEnumerator OnDisconnectDialog(bool isRoomFailed)
    {
        Ref<bool> retrySuccess = new Ref<bool>(false);
        if (SingletonBehaviour<TopDialogManager>.IsValid)
        {
            // During an animation with multi cache data not yet fully restored, no retry is
            // offered: an OK dialog is shown and the quest ends as Interrupt.
            if (MapBody.UnderAnimation && MapBody.GetMultiCacheData() != null && !SingletonBehaviour<MapBody>.Instance.Cache.IsRestoreAll)
            {
                SingletonBehaviour<TopDialogManager>.Instance.HideAllDialog();

                yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId(
                    "ConnectionErrorDiagTitle",
                    "MultiCreateFailedQuestForDisconnectRoomToInterrupt"
                );

                SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.Interrupt);
            }
            else
            {
                yield return WaitUntilRetryConnectingWithDialog(retrySuccess);

                if (!retrySuccess)
                {
                    // もし再接続に失敗した場合はクエスト中断扱いにして戻る
                    SingletonBehaviour<MapBody>.Instance.QuestFinish(QuestResultData.FinishReason.Interrupt);

                    if (isRoomFailed)
                    {
                        joinRoomFailedEvent_.Invoke();
                    }
                }
            }
        }

        // Notifies waiters of the outcome. The value stays false when there is no TopDialogManager
        // or when the interrupt path ran.
        onCloseDisconnectDialogSubject_.OnNext(retrySuccess);
    }

    private IEnumerator WaitForRequest<T>(MapMultiOperator.Request2Host request, MultiRpcDataQueue<T> storage, Ref<bool> success, Ref<T> result, float timeout = 5f, bool skipFirstRequest = false)
    {
        // Wraps the request ID in an action that sends it only while an operator exists.
        yield return WaitForRequest(() =>
        {
            if (Operator)
            {
                Operator.SendRequest2Host(request);
            }
        }, storage, success, result, timeout, skipFirstRequest);
    }

    /// <summary>
    /// Waits for data in storage, and after each timeout asks whether to send the request again. It
    /// ends when data arrives or the player chooses to stop, with success holding the outcome. For
    /// example, with a timeout of 5, no reply and Retry chosen, the request is sent again and
    /// another 5-second wait starts.
    /// </summary>
    private IEnumerator WaitForRequest<T>(Action request, MultiRpcDataQueue<T> storage, Ref<bool> success, Ref<T> result, float timeout = 5f, bool skipFirstRequest = false)
    {
        if (request == null)
        {
            success.Set(false);
            yield break;
        }
        // With skipFirstRequest set, the caller has already sent the request.
        if (!skipFirstRequest)
        {
            request();
        }

        bool retry = false;
        do
        {
            yield return storage.WaitForRecieveData(success, result, timeout);
            if (!success)
            {
                yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(
                    "ConnectionErrorDiagTitle".ToMixed(), "ホストとの通信に失敗しました。リトライしますか？", index => retry = index == 1, "リトライ", "中断する"
                );
                if (retry)
                {
                    request();
                }
            }
        } while (!success && retry);
    }

    /// <summary>
    /// Coroutines are keyed by Type so that StartIfNotWorking can tell whether one of that kind is
    /// already running.
    /// </summary>
    private class CoroutineProxy : MonoBehaviourCoroutineProxy<CoroutineProxy.Type>
    {
        public enum Type
        {
            RequestMapMonobitPlayerData
        }

        /// <summary>
        /// Keys are compared by enum equality and hashed by their integer value.
        /// </summary>
        public override bool Equals(Type x, Type y)
        {
            return x == y;
        }

        public override int GetHashCode(Type obj)
        {
            return (int)obj;
        }
    }
}
