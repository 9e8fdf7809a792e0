/*
 * Holds the data for one quest battle and fetches its rewards. BattleGameData loads a wave for
 * each enemy group entry and stores background, music, continue and event settings. It also
 * forwards start-phase notifications to subscribers through a UniRx subject. Its reward and
 * continue coroutines finish locally without a server call. The quest subclass overrides both to
 * send web requests with its quest, action point and action ids. The multi-quest subclass adds a
 * standby room that it exposes through GetMultiBattleRoomRefer. BattleFinishedData carries the
 * battle outcome and allies into the reward step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UniRx;
using UnityEngine;

public class BattleFinishedData {
    public BattleInfo.GameState GameResult { get; private set; }
    public bool IsRewardRecievable 
    {
        // Rewards are allowed after a win or a terminate. Any other outcome gets no reward
        // request.
        get { return (GameResult == BattleInfo.GameState.Win || GameResult == BattleInfo.GameState.Terminate); }
    }
    public List<BattleYaorozuData> AllyDatas { get; private set; }

    public BattleFinishedData(BattleInfo.GameState result, List<BattleYaorozuData> allyDatas,BattleRecordData record)
    {
        AllyDatas = allyDatas;
        GameResult = result;
    }
}

public class BattleGameData
{
    public enum Type
    {
        Quest,  // クエスト
        MultiQuest, // マルチクエスト
    }
    
    /// <summary>
    /// Start-phase events pushed by OnStartPhase go to everyone subscribed through
    /// OnStartPhaseAsObservable.
    /// </summary>
    private Subject<BattleOnStartPhaseData> onStartPhaseSubject_ = new Subject<BattleOnStartPhaseData>();

    public BattleGameData(QuestMasterData questData,int enemyGroupId,bool continulable,MapFieldOperator op, int[] activeEventIds)
    {
        if (questData==null)
        {
            // A null quest throws, so the derived constructors that pass
            // quest?.QuestData.MasterData also throw when given a null quest.
            throw new System.ArgumentNullException("QuestMasterData");
        }
        Name = questData.name_;
        WaveList = LoadWaveData(enemyGroupId);
        BgPrefabName = questData.battleBgFileName_;
        BossBgPrefabName = questData.bossBgFileName_;
        BgmName = questData.battleBgmFileName_;
        BossBgmName = questData.bossBgmFileName_;
        Continuable = continulable;
        MapImageOperator = op;
        // ActiveEventIds is never null after construction, so code reading it, such as the drop
        // logic, can use it directly.
        ActiveEventIds = activeEventIds ?? new int[0];

    }
    public virtual Type BattleType { get { return Type.Quest; } }

    public string Name { get; private set; }
    /// <summary>
    /// Type declares only Quest and MultiQuest, so this is true for every value the enum currently
    /// has.
    /// </summary>
    public bool IsQuestBattle { get { return (BattleType == Type.Quest || BattleType == Type.MultiQuest); } }
    public List<BattleWaveData> WaveList { get; private set; }

    public bool Continuable { get; private set; }//コンティニュー可能か

    public string BgPrefabName { get; private set; }//フィールド
    public string BossBgPrefabName { get; private set; }//ボス戦前

    public string BgmName { get; private set; }//BGM
    public string BossBgmName { get; private set; }//ボスBGM

    public MapFieldOperator MapImageOperator { get; private set; }

    public int[] ActiveEventIds { get; private set; }

    /// <summary>
    /// マルチ関連なら返す。
    /// </summary>
    public virtual StandbyRoomRefer GetMultiBattleRoomRefer()
    {
        return null;
    }

    public IObservable<BattleOnStartPhaseData> OnStartPhaseAsObservable() {
        return onStartPhaseSubject_.AsObservable();
    }

    protected static List<BattleWaveData> LoadWaveData(int enemyGroupId)
    {
        var list = new List<BattleWaveData>();
        var enemyList = EnemyGroupDataBundle.Load(enemyGroupId);
        // Makes one BattleWaveData for each entry of the loaded enemy group, in the order they are
        // loaded.
        foreach (var groupMaster in enemyList)
        {
            var waveData = new BattleWaveData(groupMaster);
            list.Add(waveData);
        }
        return list;
    }

    /// <summary>
    /// チュートリアル有無
    /// </summary>
    public bool IsTutorial {
        get {
            // True if any wave's enemy group is a tutorial group.
            for (var i = 0; i < WaveList.CountOrDefault(); i++) {
                if (EnemyGroupMasterData.IsTutorial(WaveList[i].MasterData.groupId_)) {
                    return true;
                }
            }
            return false;
        }
    }

    public virtual IEnumerator GetBattleReward(BattleFinishedData finishedData,BattleDropItemHolder dropItem,System.Action<BattleResult> getResult)
    {

        // シングルクエストのときはなにも取得しない
        getResult(new BattleResult(finishedData,null));
        yield return null;
        
    }

    public virtual IEnumerator ContinueRequest(System.Action<bool> result)
    {
        yield return null;
        // Waits one frame, then always allows the continue.
        result(true);
        yield break;
    }

    public void OnStartPhase(BattleOnStartPhaseData data)
    {
        onStartPhaseSubject_.OnNext(data);
    }
}

public class BattleGameDataFromQuest : BattleGameData
{
    
    public BattleGameDataFromQuest(QuestMasterData questData,int actionPointMasterId,int actionId,int actionKeyCode, int enemyGroupId, bool continulable, MapFieldOperator op
        , int[] activeEventIds) : base(questData, enemyGroupId, continulable, op, activeEventIds)
    {
        if (questData != null)
        {
            QuestId = questData.id_;
        }
        ApMasterId = actionPointMasterId;
        ActionId = actionId;
        ActionKeyCode = actionKeyCode;

    }

    /// <summary>
    /// Reads the master data and event ids from the quest, and the base constructor throws when the
    /// quest is null.
    /// </summary>
    public BattleGameDataFromQuest(QuestGameData quest, int actionPointId, int actionId, int actionkeyCode, int enemyGroupId, bool continulable, MapFieldOperator op) 
        : this(quest?.QuestData.MasterData, actionPointId, actionId, actionkeyCode, enemyGroupId, continulable, op, quest?.ActiveEventIds)
    {

    }

    protected int QuestId { get; private set; }
    protected int ApMasterId { get; private set; }
    protected int ActionId { get; private set; }
    protected int ActionKeyCode { get; private set; }

    public override Type BattleType { get { return Type.Quest; } }

    public override IEnumerator GetBattleReward(BattleFinishedData finishedData, BattleDropItemHolder dropItem, System.Action<BattleResult> getResult)
    {
        // Checks that a multiplayer map is connected and its game is already cleared, evaluating
        // each part in order so that GetGameData is called only when connected.
        var isMultiQuestClear = MapBody.Available
            && MapBody.IsMultiConnect
            && MapBody.GetGameData() != null
            && MapBody.GetGameData().IsGameClear();
        if (isMultiQuestClear) {
            // The empty result is reported before the dialog is shown, so the caller is not
            // waiting on the user's confirmation.
            getResult(new BattleResult(finishedData, null));
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, "クエストが終了しているため報酬を獲得できませんでした");
            yield break;
        }
        if (finishedData.IsRewardRecievable && !isMultiQuestClear)
        {

            var request = new Web.RequestQuestActionBattle();
            request.quest_id= QuestId;
            request.action_point_id = ApMasterId;
            request.action_id = ActionId;

            // Sends the master ids of the first three allies that still have HP above zero. For
            // example, if the second of three allies has 0 HP, two ids are sent.
            request.active_party_member = finishedData.AllyDatas.Take(3).Where(a=>a.Status.Hp>0).Select(a=>a.MasterData.id_).ToArray();
            // Reads the first wave, so WaveList must have at least one entry here.
            request.enemy_group_id = WaveList[0].MasterData.groupId_;  // 一個目でOK(オススメシナリオでの横持ち問題)
            request.enemy_group_info = dropItem.ToWeb();
            request.action_point_keycode = ActionKeyCode;
            var webOperator = new QuestWebOperator<Web.ResponseQuestActionBattle>(request);
            yield return webOperator;

            if (webOperator.Error)
            {
                // A failed request still reports a result through WebErrorResult, so the caller's
                // callback runs on both paths.
                getResult(BattleResult.WebErrorResult(finishedData));
                yield break;
            }
            var reward = webOperator.Success;
            var result = new BattleResult(finishedData, reward);
            getResult(result);
        }
        else
        {
            getResult(new BattleResult(finishedData, null));
        }
    }

    public override IEnumerator ContinueRequest(System.Action<bool> result)
    {
        var request = new Web.RequestQuestBattleContinue(QuestId);
        var webOperator= new QuestWebOperator<Web.ResponseQuestBattleContinue>(request);
        yield return webOperator;
        // Reports true only when the continue request finished without an error.
        result(!webOperator.Error);
    }
}

public class BattleGameDataFromMultiQuest : BattleGameDataFromQuest
{
    public BattleGameDataFromMultiQuest(QuestMasterData questData,int actionPointId, int actionId,int actionKeyCode,int enemyGroupId, bool continuable, MapFieldOperator op, StandbyRoomRefer stanbyRoom, int[] activeEventIds)
        : base(questData, actionPointId, actionId,actionKeyCode, enemyGroupId, continuable, op, activeEventIds)
    {
        // Reward and continue requests are inherited unchanged from the quest class. Only the
        // battle type and the room differ.
        Room = stanbyRoom;
    }

    public BattleGameDataFromMultiQuest(QuestGameData quest, int actionPointId, int actionId
        , int actionKeyCode, int enemyGroupId, bool continuable, MapFieldOperator op, StandbyRoomRefer stanbyRoom)
        : this(quest?.QuestData.MasterData, actionPointId, actionId, actionKeyCode, enemyGroupId, continuable, op, stanbyRoom, quest?.ActiveEventIds)
    {

    }

    public override Type BattleType { get { return Type.MultiQuest; } }
    

    public StandbyRoomRefer Room { get; private set; }

    /// <summary>
    /// マルチ関連なら返す。
    /// </summary>
    public override StandbyRoomRefer GetMultiBattleRoomRefer()
    {
        return Room;
    }
}
