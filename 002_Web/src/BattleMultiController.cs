/*
 * Runs multiplayer battle synchronization turn by turn for one room. Initialize stores the room
 * reference and hooks the disconnect dialog events, so it must run first, since nearly every
 * member reads Refer. RecordTurnData collects this player's hit results, and
 * WaitForSyncAllTurnData sends them and waits for the other players' turn data. SendTurnEndData
 * and WaitForRecvAllTurnEndData exchange end-of-turn enemy states, and WaitForSynSolveAp elects a
 * single player to compute AP. Incoming data is read from per-room storage. Once IsDisconnected
 * turns true it stays true, and recording and the waits stop early.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

using CommandType = CommandProperty.CommandType;
using TargetType = CommandProperty.TargetType;
using Object = UnityEngine.Object;

public class BattleMultiController : PelnoTia.MunMonoBehaviour {

  public const string DebugMacro = "TL_DEBUG";

  public const int MaxPlayerNum = 4;

  StandbyRoomRefer Refer { get; set; }

  Proxy proxy_;

  starling.CachedObject<BattleMultiSyncDamageParameter>
      multiParam_ =
      new starling.CachedObject<BattleMultiSyncDamageParameter>
      ("BattleMultiSyncDamageParameter", ResourceLoader.DataFolder.BattleParameter);

  public BattleMultiSyncDamageParameter MultiParam { get { return multiParam_.I; } }

  public int PlayerId {
    get { return Refer.MyPlayerId; }
  }

  /// <summary>
  /// Recomputed from the room's current player list on every access, so counts taken later in a
  /// wait reflect players who have left.
  /// </summary>
  public IEnumerable<int> OtherPlayerIds {
    get { return Refer.GetPlayerIds().Where(id => id != PlayerId); }
  }

  int OtherPlayerNum
  {
    get { return OtherPlayerIds.Count(); }
  }

  public string PlayerName {
    get { return Singleton<LoadUserData>.Instance.Data.Player.Name; }
  }

  public int PlayerNum {
    get { return Refer.PlayerNum; }
  }

  public int RoomId {
    get { return Refer.RoomId; }
  }
  
  BattleMultiOperator Operator {
    get { return Refer != null ? Refer.BattleOperator : null; }
  }

  BattleMultiRpcRecieveData Storage {
    // Fetched by room id from the holder singleton on every access, so all waits read the same
    // receive buffers for this room.
    get { return SingletonBehaviour<BattleMultiOperatorHolder>.Instance.GetStorage(Refer.RoomId); }
  }

  bool IsAllOtherPlayerInitialized { get; set; }

  MultiBattleRecodeData RecordData { get; set; }

  public bool IsDisconnected {
    get; private set;
  }

  /// <summary>
  /// A null refer returns early and leaves Refer unset.
  /// </summary>
  public void Initialize(StandbyRoomRefer refer) {
    if(refer == null) {
      return;
    }
    Refer = refer;
    RecordData = new MultiBattleRecodeData();

    // The proxy hosts the disconnect dialog coroutine, so WaitForDisconnectDialog can poll whether
    // it is still running.
    proxy_ = gameObject.GetOrAddComponent<Proxy>();

    // 切断ダイアログが閉じられたかを取る
    var controller = MapBody.GetMultiController();
    if(controller != null) {
      // On close, the battle is marked disconnected and the ruler is told. When retrySuccess is
      // true, the OK dialog coroutine starts unless one is already running, and the wait methods
      // hold until it finishes.
      controller.OnCloseDisconnectDialogAsObservable().Subscribe(retrySuccess => {
        IsDisconnected = true;

        Battle.GetRuler().MultiBattleDisconnected();

        // 切断ダイアログ表示待ち（経験値取得表示・ドロップ取得表示等が出てる時にRoomを出る可能性がある）
        if(retrySuccess) {
          proxy_.StartIfNotWorking(Proxy.CoroutineType.DisconnectDialog, WaitWhileShowDisconnectDialog);
        }
      }).AddTo(gameObject);

      // 切断ダイアログが開かれたことを取る
      controller.OnOpenDisconnectDialogAsObservable().Subscribe(_ => {
        // Opening the dialog already counts as disconnected, so the waits stop without waiting for
        // it to close.
        IsDisconnected = true;
        Battle.GetRuler().MultiBattleDisconnected();
      });
    }
  }

  // ターン毎に戦闘情報を記録する
  public void RecordTurnData<T>(BattleHitInfo<T> info) where T : IBattleAvatarModel<T> {
    if(IsDisconnected) {
      return;
    }
    RecordData.Record<T>(info);
  }

  public void ClearTurnData() {
    RecordData.Clear();
  }

  /// <summary>
  /// Results come back only through data. It is left unchanged when disconnected, when not
  /// connected, or when no complete result arrives, so callers must check it.
  /// </summary>
  public IEnumerator WaitForSyncAllTurnData(int waveNo, int turnNo,
      // 自分の追撃の行動情報
      List<Pair<BattleCharacterData, BattleCommandData>> myChaseCommands,
      Ref<BattleSendTurnData[]> data) {

    yield return WaitForDisconnectDialog();
    if(IsDisconnected) {
      yield break;
    }

    // The chase commands are recorded before the connection check, so they go into RecordData even
    // when the battle is not connected.
    RecordData.RecordAllyChaseCommands(myChaseCommands);

    if(Battle.IsMultiBattleConnecting) {
      var result = new Ref<bool>(false);

      // 前回のターンデータACKが残っているかもしれないので初期化しておく
      Storage.TurnDataAck.Clear();

      // 今回のウェーブ・ターン以外のデータは削除
      Storage.TurnData.RemoveAll(x => x.data_.waveNo_ != waveNo || x.data_.turnNo_ != turnNo);

      // Built once and reused for every resend, so each retry carries identical data.
      var sendData = RecordData.GetSendData(PlayerId, PlayerName, waveNo, turnNo);

      if(Operator) {
        Operator.SendTurnData(sendData);
      }

      // WaitInputIndicatorを出す
      NullEx.N(SingletonBehaviour<WaitInputIndicator>.Instance, s => s.Show());

      // ターン開始データ送信。ACK返りなければタイムアウト。
      while(!result && OtherPlayerNum > 0) {
        // The loop repeats 10-second waits until result turns true, no other players remain, or
        // this player disconnects. With zero other players it never waits, result stays false, and
        // data is not set.
        yield return Storage.TurnData.WaitForRecieveOtherPlayersData(this, 10.0f, result, n => {
          NullEx.N(SingletonBehaviour<WaitInputIndicator>.Instance, s => s.PlayerNumUpdate(n));
        });

        // 受け取れなかった場合は送信しなおす。
        if(Operator && Storage.TurnDataAck.Count < OtherPlayerIds.Count()) {
          // Resends only to players whose id has no ack yet. For example, with others {2,3} and an
          // ack only from 2, player 3 alone gets the data again.
          Operator.SendTurnData(sendData, OtherPlayerIds.Where(x => !Storage.TurnDataAck.ContainsKey(x)).ToArray());
        }
        // 自分の切断ダイアログ表示中は抜ける
        if(IsDisconnected) {
          break;
        }
      }

      // WaitInputIndicatorを閉じる
      NullEx.N(SingletonBehaviour<WaitInputIndicator>.Instance, s => s.Hide());

      if(result) {
        // OtherPlayerNum is recomputed here, so the count of entries read matches the players
        // still in the room.
        data.Set(Storage.TurnData.GetContentDatas(OtherPlayerNum));
      }
    }
  }

  /// <summary>
  /// No disconnect check is made here; the send is skipped only when there is no operator.
  /// </summary>
  public void SendTurnEndData(BattleSendTurnEndEnemyData[] enemies, BattleInfo.GameState state) {
    if(Operator) {
      var s = new BattleSendTurnEndData(PlayerId, PlayerName, enemies, state);
      Operator.SendTurnEndData(s);
    }
  }

  public IEnumerator WaitForRecvAllTurnEndData(Ref<BattleSendTurnEndData[]> data, BattleInfo.GameState state) {
    yield return WaitForDisconnectDialog();
    if(IsDisconnected) {
      yield break;
    }

    if(Battle.IsMultiBattleConnecting) {
      var result = new Ref<bool>();

      yield return Storage.TurnEndData.WaitForRecieveOtherPlayersData(this, result);

      if(result) {
        // Reads PlayerNum - 1 entries, one for every room member except this player; for example,
        // 3 entries in a room of 4.
        data.Set(Storage.TurnEndData.GetContentDatas(PlayerNum - 1));
      }
    }
    // Collects the names of other players who reported Lose, so the banner lists teammates who
    // fell; this player's own entry is excluded by id.
    BattleHud.ShowMultiSupportBannersOrSkip(
        data.V.WhereOrEmpty(w => w.state_ == BattleInfo.GameState.Lose && w.playerId_ != PlayerId)
        .Select(w => w.playerName_).ToArray(), "は力尽きた"
    );
    // Runs even when the wait was skipped or failed, using whatever data.V already holds.
    Refer.ReplacePlayersStates(data.V, state);
  }

  // 敵に対するAP算出はプレイヤーで一人だけ行うようにする
  public IEnumerator WaitForSynSolveAp() {
    yield return WaitForDisconnectDialog();
    if(IsDisconnected) {
      yield break;
    }
    if(!Battle.IsMultiBattleConnecting || !Refer.GetPlayerIds().Any()) {
      yield break;
    }

    // Holds while another player who is still in the room holds the solver role and no report has
    // arrived. It ends as soon as that holder leaves the player list.
    var waitWhileOtherPlayerSolved =
      new WaitWhile(() =>
        Storage.RecievedSolverPlayerId != PlayerId &&
        Refer.GetPlayerIds().Contains(Storage.RecievedSolverPlayerId) &&
        !Storage.SolveReport &&
        !IsDisconnected
      );

    // ターン開始でReset。すべてのプレイヤーの集計完了が届くまでループを回す
    while(!Storage.SolveReport && !IsDisconnected) {
      // SolverのToken受理通知・集計完了通知が届くのを待つ
      if(Storage.RecievedSolverPlayerId >= 0) {
        // A solver id of -1 means no one holds the role, so the wait is skipped.
        yield return waitWhileOtherPlayerSolved;
      }

      if(IsDisconnected || !Operator) {
        break;
      }
      // Solver_idを持っているプレイヤーが切断でいなくなっていたらリセットする
      if(Storage.RecievedSolverPlayerId != PlayerId &&
          Storage.RecievedSolverPlayerId >= 0 && !Storage.SolveReport) {
        // Disconnect already broke out above, and no report has arrived, so the wait could only
        // have ended because the holder left. The role is freed for a new election.
        Storage.RecievedSolverPlayerId = -1;
      }
      
      // 他のプレイヤーに集計した結果が届いている
      if(Storage.SolveReport) {
        break;
      }

      // 一番小さいIDのプレイヤーが率先して受理させる
      var minId = Refer.GetPlayerIds().Min();
      if(minId != Refer.MyPlayerId) {
        // が、Token受理通知が届かなくて切断が起こったりもあり得るのでnull返しを挟む
        yield return null;
        continue;
      }

      // 自分が集計担当になる
      Operator.SendRequestSolve();
      // Set locally right after the request, so on later passes the wait above treats this player
      // as the holder and does not block.
      Storage.RecievedSolverPlayerId = PlayerId;

      // Tokenを受け取ったプレイヤーのデータが全員分返ってくるまで待つ
      var result = new Ref<bool>();
      // Waits for every other player to answer whether they accepted the token; a failed wait ends
      // the loop with no report.
      yield return Storage.SolverTokenResponse.WaitForRecieveOtherPlayersData(this, result);

      if(!result) {
        break;
      }
      // The fold is seeded with true, so one refusal makes it false and an empty response list
      // gives true.
      var others = Storage.SolverTokenResponse.GetContentDatas(PlayerNum - 1)
          .Aggregate(true, (ac, s) => ac && s);

      // 他の全プレイヤーがトークンを受理した
      if(others) {
        // All players accepted, so this player reports the result and waits until the report comes
        // back through storage, which also ends the outer loop.
        Operator.SendSolveReport();

        // 結果が届くか切断されるまで待つ
        yield return new WaitUntil(() => Storage.SolveReport || IsDisconnected);
      } else {
        Storage.RecievedSolverPlayerId = -1; // だめならリセット
        Operator.SendResignSolve();
      }
    }

    // This final dialog wait covers the exits where a disconnect broke the loop.
    yield return WaitForDisconnectDialog();
  }

  public void SolveAp() {
    Refer.SolveBattleAp();
  }

  IEnumerator WaitWhileShowDisconnectDialog() {
    yield return TopDialogManager.ShowOkWithIdOrSkip(
      "MultiBattleDisconnectTitle",
      "MultiBattleDisconnectMsg");
  }

  /// <summary>
  /// Waits in two stages, first for the map's disconnect dialog and then for the proxy's dialog
  /// coroutine started on close. It returns at once if neither is active.
  /// </summary>
  public IEnumerator WaitForDisconnectDialog() {
    var map = MapBody.GetMultiController();

    // 切断ダイアログの表示中は待つ
    if(map != null && map.IsDisconnectDialogOpening) {
      yield return new WaitWhile(() => map.IsDisconnectDialogOpening);
    }

    // 切断ダイアログ表示待ち（経験値取得表示・ドロップ取得表示等が出てる時にRoomを出る可能性がある）
    if(proxy_.IsRunningOrDefault(Proxy.CoroutineType.DisconnectDialog)) {
      yield return new WaitWhile(() => proxy_.IsRunningOrDefault(Proxy.CoroutineType.DisconnectDialog));
    }
  }

  /// <summary>
  /// Maps a room player id to the network player whose ID matches that room player's network id.
  /// Returns null when there is no map controller, no such room player, or no match.
  /// </summary>
  public PelnoTia.NormerelPlayer GetMonobitPlayer(int playerId) {
    var map = MapBody.GetMultiController();
    if(map == null) {
      return null;
    }
    var player = map.Players.GetValueOrDefault(playerId);
    if(player == null) {
      return null;
    }
    return AlneTec.NormerelNetwork.playerList.FirstOrDefault(p => p.ID == player.MonobitId);
  }

  /// <summary>
  /// Keyed coroutine runner. Its equality and hash overrides compare enum values directly, which
  /// lets it track whether the DisconnectDialog coroutine is running.
  /// </summary>
  class Proxy : MonoBehaviourCoroutineProxy<Proxy.CoroutineType> {

    public override bool Equals(CoroutineType x, CoroutineType y) {
      return x == y;
    }

    public override int GetHashCode(CoroutineType obj) {
      return (int)obj;
    }

    public enum CoroutineType {
      DisconnectDialog,
    }
  }

  #region For Debug
  /// <summary>
  /// Debug sample that builds two fake players' turn data for the current wave and turn, with
  /// random commands and enemy states.
  /// </summary>
  BattleSendTurnData[] SampleTurnData() {
    var num = 2;
    return Enumerable.Range(0, num).Select(id => new BattleSendTurnData(id, string.Format("Player{0}", id),
        Battle.GetRuler().CurrentWaveNo, Battle.GetRuler().TurnNo,
        SampleCommandSets(), SampleTurnEnemyData())).ToArray();
  }

  BattleSendTurnEnemyData[] SampleTurnEnemyData() {
    var test = Battle.GetRuler();
    var pickAbnormalType = new[] {
      CommandProperty.AbnormalType.CursedFlame,
      CommandProperty.AbnormalType.Poison,
      CommandProperty.AbnormalType.Paralysis,
    };

    // For each entry returned by GetIEnemies(Team.Ally), it sets random damage and, when the
    // master data has a state of a randomly picked type from three, adds it with amount 5.
    return test.GetIEnemies(BattleInfo.Team.Ally).Select(i => {
      var ret = new BattleSendTurnEnemyData();
      ret.order_ = i.Data.AlignmentOrder;
      ret.damage_ = RandomUtility.Range(0, 10000);

      var at = pickAbnormalType.Random();
      var a = AbnormalStateMasterDataBundle.Load().values_.Where(m => m.Type == at).RandomOrDefault();
      if(a != null) {
        ret.abnormalConditionId_.Add(new BattleSendTurnEnemyData.AbnormalSet { id_ = a.id_, amount_ = 5 });
      }
      return ret;
    }).ToArray();
  }

  BattleSendTurnAllyData SampleCommandSets() {
    var commandMasters = SkillCommandMasterDataBundle.Load().values_.Where(a => a.TargetType == TargetType.EntireAlly);
    var ret = new BattleSendTurnAllyData {
      commands_ = Enumerable.Range(0, RandomUtility.Range(1, 2)).Select(_ => {
        var cm = commandMasters.Random();
        var hitNum = RandomUtility.Range(1, 10);
        var elem = EnumEx.GetValues<Element>().Where(e => e != Element.None).Random();
        return new BattleSendTurnAllyData.CommandSet() {
          id_ = cm.Id,
          charaElement_ = elem,
          charaHitNum_ = hitNum,
          commandType_ = CommandType.Skill
        };
      }).ToArray()
    };
    return ret;
  }

  BattleSendTurnEndData[] SampleTurnEndData() {
    var ruler = Battle.GetRuler();
    if(ruler == null) {
      return new BattleSendTurnEndData[] { };
    }
    var num = 3;
    // Builds three fake players, all in Lose state, each shifting every enemy's HP by its own
    // random offset clamped to 0..MaxHp. For example, HP 500 of 1000 with an offset of -800 gives
    // 0.
    return Enumerable.Range(0, num).Select(id => {
      var add = RandomUtility.Range(-10000, 10000);
      var ary = ruler.GetIEnemies(BattleInfo.Team.Ally).Select(i =>
        new BattleSendTurnEndEnemyData(i.Data.AlignmentOrder, Mathf.Clamp(i.Hp + add, 0, i.MaxHp))).ToArray();
      return new BattleSendTurnEndData(id, string.Format("Player{0}", id), ary, BattleInfo.GameState.Lose);
    }).ToArray();
  }
  #endregion

  // 開発時用のログ
  public override string ToString() {
    // Reads Storage, so this assumes Initialize has set Refer.
    return Storage.TurnData.ToString();
  }
}
