/*
 * Drives a whole battle as a Unity coroutine. Initialize must supply wave data, members and a
 * cache holder before Execute runs, and controllers registered through SetPhaseContoller,
 * SetWaveStartPhase and SetEnemyPreEmptivePhase are what give each turn its phases. For each wave
 * it creates enemies through the event handler, then loops turns until GetGameState leaves
 * Progress, resuming mid-turn from the cache when replaying. Escape, Terminate and
 * multiplayer-disconnect requests are merged into FinishRequest and read back by GetGameState
 * after every phase. Avatar hit and death events feed the battle record, multiplayer turn data and
 * target resets, and the many getters at the end forward to the member list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// バトルの流れを司る
/// メインクラス兼それなりに嫌われ者も引き受ける
/// </summary>
public class BattleRuler<T> where T : IBattleAvatarModel<T>
{
    /// <summary>
    /// A phase with no entry here is skipped in the turn loop, so registering a controller is what
    /// enables that phase.
    /// </summary>
    private Dictionary<BattleInfo.Phase, IBattlePhase<T>> Phases { get; set; }
    private BattleEventHandler<T> eventHandler_;
    private WaveStartPhase<T> waveStartPhase_ = null;
    private IBattlePhase<T> enemyPreEmptivePhase_ = null;
    private BattleWaveData[] waveInfos_ = null;
    private TurnInfo<T> turnInfo_ = null;
    private BattleParameter param_ = new BattleParameter();
    private BattleInfo.GameFinishRequest cachedFinishRequest_ = BattleInfo.GameFinishRequest.None;
    /// <summary>
    /// Fires once before each registered phase runs, carrying that phase and the allies' data.
    /// </summary>
    private Subject<BattleOnStartPhaseData> onStartPhaseSubject_ = new Subject<BattleOnStartPhaseData>();
    private BattleCommandExecuterHolder<T> commandExecuterHolder_ = new BattleCommandExecuterHolder<T>();
    private BattleTargetAIHolder<T> targetAIHolder_ = new BattleTargetAIHolder<T>();

    public bool Available {
        // True only after Initialize has supplied wave data and a member list that reports itself
        // available; IsEscapable and IsPausable depend on it.
        get { return Members != null && Members.Avaiable() && waveInfos_ != null; }
    }

    public BattleParameter Parameter {
        get { return param_; }
    }

    public IObservable<BattleOnStartPhaseData> OnStartPhaseAsObservable()
    {
        return onStartPhaseSubject_.AsObservable();
    }
    

    public BattleMemberList<T> Members { get; private set; }
    public int CurrentWaveNo { get; private set; }

    public BattleWaveData GetCurrentWaveDataOrDefault()
    {
        return waveInfos_.GetElementAtOrDefault(CurrentWaveNo);
    }

    // 倒したらドロップするアイテム
    public BattleDropItemHolder DropItemHolder { get { return CacheHolder.DropItemHolder; } }
    public BattleCommandExecuterHolder<T> CommandExecuter { get { return commandExecuterHolder_; } }
    public virtual BattleTargetAIHolder<T> TargetAI { get { return targetAIHolder_; } }
    private BattleCacheHolder<T> CacheHolder { get; set; }
    public int DropZenny { get { return DropItemHolder.Zenny; } }
    public int DropItemNum { get { return DropItemHolder.DropItemNum; } }
    public BattleRecordData RecordData { get { return CacheHolder.CacheData.Record; } }

    public BattleRuler(BattleEventHandler<T> eventHandler)
    {
        eventHandler_ = eventHandler;
        Phases = new Dictionary<BattleInfo.Phase, IBattlePhase<T>>(
            NorneRel.EnumIntEqualityComparer<BattleInfo.BattlePhaseEqalityComparer, BattleInfo.Phase>.default_);
    }

    // バトル終了条件を突きつけられているかどうか
    // この状態になったら、可及的速やかにバトルを終わらせる
    public BattleInfo.GameFinishRequest FinishRequest
    {
        get { return cachedFinishRequest_; }
        // Each write is passed through BattleInfo.Greater together with the current value, so a
        // new request is merged with the pending one rather than simply replacing it.
        private set { cachedFinishRequest_ = BattleInfo.Greater(value, FinishRequest); }
    }

    public bool IsEscapable
    {
        get
        {
            // Escape needs a running turn in the ally action phase, a wave whose master data
            // allows it, and no finish request already pending.
            if (!Available) return false;
            if (turnInfo_ == null || turnInfo_.CurrentPhase != BattleInfo.Phase.AllyAction ||
                turnInfo_.CurrentState != BattleInfo.GameState.Progress) return false;
            var wave = GetCurrentWaveDataOrDefault();
            if (wave == null || wave.MasterData.escapeUnable_) return false;
            if (FinishRequest != BattleInfo.GameFinishRequest.None) return false;
            // Any ally that still has HP but cannot act blocks escape.
            var actors = Members.Exist(BattleInfo.Team.Ally, a => a.HasHp && !a.IsActable);
            if (actors) return false;
            return true;
        }
    }

    public bool IsPausable 
    {
        get 
        {
            return Available && turnInfo_.CurrentState == BattleInfo.GameState.Progress;
        }
    }

    // コンボ管理
    public void AddCombo(int combo) { turnInfo_.N(t => t.AddCombo(combo)); }
    /// <summary>
    /// Combo values read 0 until the first wave creates turnInfo_.
    /// </summary>
    public int Combo { get { return turnInfo_ != null ? turnInfo_.ComboCount : 0; } }
    public int ThisTurnCombo { get { return turnInfo_ != null ? turnInfo_.ThisTurnComboCount : 0; } }

    // フェイズ管理
    public BattleInfo.Phase CurrentPhase { get { return turnInfo_ != null ? turnInfo_.CurrentPhase : BattleInfo.Phase.TurnStart; } }
    public int TurnNo { get { return turnInfo_ != null ? turnInfo_.TurnNo : 0; } }
    public bool IsEndWaveStartPhase { get { return turnInfo_ != null ? turnInfo_.IsEndWaveStartPhase : false; } }

    /// <summary>
    /// Registering a second controller for the same phase replaces the first.
    /// </summary>
    public void SetPhaseContoller(BattleInfo.Phase p, IBattlePhase<T> phase)
    {
        Phases[p] = phase;
    }

    public U GetPhaseController<U>(BattleInfo.Phase p) where U : IBattlePhase<T>
    {
        // The dictionary indexer throws KeyNotFoundException when nothing is registered for p.
        return Phases[p] as U;
    }

    public void SetWaveStartPhase(WaveStartPhase<T> waveStartPhase)
    {
        waveStartPhase_ = waveStartPhase;
    }

    public void SetEnemyPreEmptivePhase(IBattlePhase<T> phase)
    {
        enemyPreEmptivePhase_ = phase;
    }

    /// <summary>
    /// Only allies are wired up here; enemies are created and wired per wave inside Execute. A null
    /// cache gets a fresh holder.
    /// </summary>
    public void Initialize(BattleWaveData[] waveInfos, BattleMemberList<T> member, BattleCacheHolder<T> cache = null)
    {
        waveInfos_ = waveInfos;
        CacheHolder = cache ?? new BattleCacheHolder<T>();
        Members = member;
        SetupAvatar(Members.Allies);
    }

    public IEnumerator Execute()
    {
        // Starting from the cache's wave number lets a restored battle resume at the saved wave
        // instead of the first.
        int startWaveNo = CacheHolder.CacheData.WaveNo;
        CurrentWaveNo = startWaveNo;
        while (CurrentWaveNo < waveInfos_.Length)
        {
            BattleWaveData wave = waveInfos_[CurrentWaveNo];

            // Turn state is rebuilt for every wave before the enemies of that wave are created and
            // subscribed like the allies.
            turnInfo_ = new TurnInfo<T>(this);
            Members.SetEnemy(eventHandler_.createEnemyByWave_(this, wave));
            SetupAvatar(Members.EnemyAvatars);
            OnWaveStart();

            if (waveStartPhase_ != null)
            {
                // waveNo_ is one-based: the first of three waves (CurrentWaveNo 0) passes 1 and 3.
                BattleWaveInfo battleWave = new BattleWaveInfo { 
                    waveNo_ = CurrentWaveNo + 1,
                    waveNum_ = waveInfos_.Length,
                    waveData_ = wave
                };
                yield return waveStartPhase_.Execute(turnInfo_, eventHandler_, battleWave);                
            }

            // The state becomes Progress only after the wave-start phase, and TurnNo is taken from
            // CacheHolder.SetWave, which also receives the new enemies.
            turnInfo_.CurrentState = BattleInfo.GameState.Progress;
            turnInfo_.TurnNo = CacheHolder.SetWave(CurrentWaveNo, Members.EnemyAvatars);

            // 敵の先制処理は
            // ロードをやり直した時にまた攻撃が入るのはいやなのでwaveの最初のターンにしかしない
            // wave2以降は遅すぎるのでwave開始前に行おう
            if (enemyPreEmptivePhase_ != null)
                yield return enemyPreEmptivePhase_.Execute(turnInfo_);

            while (turnInfo_.CurrentState == BattleInfo.GameState.Progress)
            {
                // Each turn defaults to TurnStart; the replay step below may overwrite startPhase
                // through its callback so the phase loop resumes from a cached mid-turn phase.
                BattleInfo.Phase startPhase = BattleInfo.Phase.TurnStart;
                turnInfo_.CurrentPhase = startPhase;

                // ターン開始キャッシュの処理
                yield return CacheHolder.ExecuteReplayPhase(turnInfo_, phase => startPhase = phase);

                // フェイズ実行
                // キャッシュ途中からフェイズを開始するときもあるので
                // 途中から開始する。
                for (int i = (int)startPhase; i < Enum.GetNames(typeof(BattleInfo.Phase)).Length; i++)
                {
                    // Phases are visited in ascending enum value from startPhase up to the number
                    // of enum names, so values are treated as contiguous from 0; unregistered
                    // phases fire no start event.
                    var currentPhase = (BattleInfo.Phase)i;
                    if (!Phases.ContainsKey(currentPhase)) continue;
                    // The event fires before CurrentPhase is updated, so a subscriber reading
                    // CurrentPhase still sees the previous phase.
                    onStartPhaseSubject_.OnNext(BattleOnStartPhaseData.Create(currentPhase, Members.Allies.Select(x => x.Data).ToList()));
                    turnInfo_.CurrentPhase = currentPhase;
                    IBattlePhase<T> phase = Phases[currentPhase];
                    yield return phase.Execute(turnInfo_);
                    // Waiting until no avatar is animating keeps the next phase and the state
                    // check from overlapping pending animations.
                    yield return new WaitWhile(() => Members.ExistAnimatingAvatar());
                    // マルチ関連
                    BattleMultiController controller = Battle.GetMultiController();
                    if (controller != null && Battle.IsMultiBattle)
                    {
                        yield return controller.WaitForDisconnectDialog();
                    }

                    // The state is re-evaluated after every phase, but a win or loss alone does
                    // not skip the remaining phases; only Need2Terminate breaks out, and OnTurnEnd
                    // still runs afterwards.
                    turnInfo_.CurrentState = GetGameState();
                    if (Need2Terminate()) break;
                }

                yield return OnTurnEnd();
            }

            // Any end other than Win, such as a loss, escape, terminate or disconnect, finishes
            // the whole battle here; a Win moves on to the next wave.
            if (turnInfo_.CurrentState != BattleInfo.GameState.Win)
            {
                yield return eventHandler_.battleFinishCoroutine_(turnInfo_.CurrentState);
                OnFinished(turnInfo_.CurrentState);
                yield break;
            }
            CurrentWaveNo++;
        }

        // 勝利時の音声を再生&フェードを待つ
        var victoryAudioCharacter = Members.GetIAliveAllies(BattleInfo.Team.Ally).RandomOrDefault();
        // 生き残りがいないならヒット無効でも喋らせる
        if (victoryAudioCharacter == null)
            victoryAudioCharacter = Members.GetIAllies(BattleInfo.Team.Ally).Random();
        // The voice plays before the shared finish coroutine runs with Win, and OnFinished is only
        // reached after that coroutine completes.
        AudioManager.PlayVoice(victoryAudioCharacter.Data.MasterData.id_
                               , Voice.BattleVictory, victoryAudioCharacter.Data.VoiceLayer);
        yield return eventHandler_.battleFinishCoroutine_(BattleInfo.GameState.Win);
        OnFinished(BattleInfo.GameState.Win);
    }

    public bool Need2Terminate()
    {
        return BattleInfo.Need2Terminate(FinishRequest);
    }

    private IEnumerator OnTurnEnd()
    {
        // With an error-type finish request the whole turn end is skipped: no sync, no continue
        // offer, no record update and no NextTurn.
        if (BattleInfo.HasError(FinishRequest)) yield break;

        if (Battle.IsMultiBattleConnecting)
        {
            yield return WaitForMultiSync();
        }

        // 継続判定
        if (turnInfo_.CurrentState == BattleInfo.GameState.Lose
            && Battle.GetGameData().Continuable)
        {
            // On a loss with continues allowed, a yes answer calls ContinueReborn on every ally
            // and recomputes the state, so the turn loop goes on if allies now survive.
            var yes = new Ref<bool>();
            yield return BattleDialogManager.WaitForOpenContinueDialogOrSkip(yes);
            if (yes)
            {
                foreach (var a in Members.GetIAllies(BattleInfo.Team.Ally))
                    a.ContinueReborn();
                turnInfo_.CurrentState = GetGameState();
            }
        }

        // The record is updated before NextTurn, so ThisTurnCombo is still this turn's count;
        // IsRestoreCache is cleared once a turn has fully ended.
        RecordData.UpdateTurn(ThisTurnCombo);
        CacheHolder.IsRestoreCache = false;

        turnInfo_.NextTurn();
    }

    private IEnumerator WaitForMultiSync()
    {
        var controller = Battle.GetMultiController();
        // Returns at once unless a controller exists and the battle is multiplayer.
        if (controller == null || !Battle.IsMultiBattle) yield break;

        // The ally team's opponents are keyed by alignment order; the same dictionary maps
        // received data back to local avatars below.
        var enemies = GetIEnemies(BattleInfo.Team.Ally)
            .ToDictionary(i => i.Data.AlignmentOrder, i => i);
        controller.SendTurnEndData(
            enemies
            .Values
            .Select(e => new BattleSendTurnEndEnemyData(e.Data.AlignmentOrder, e.Hp))
            .ToArray(),
            turnInfo_.CurrentState
        );

        var recvData = new Ref<BattleSendTurnEndData[]>();
        yield return controller.WaitForRecvAllTurnEndData(recvData, turnInfo_.CurrentState);

        // Enemy HPs from all received turn-end data are grouped by order and the lowest per order
        // is kept. A local HP is only ever lowered: local 500 with received 420 and 460 becomes
        // 420, while received 600 leaves it at 500.
        foreach (var item in recvData.V.SelfOrEmpty()
                 .SelectMany(i => i.enemies_)
                 .ToLookup(item => item.order_)
                 .ToDictionary(item => item.Key, item => item.Min(a => a.hp_)))
        {
            var enemy = enemies[item.Key];
            // 増えていた場合は補正しない
            if (enemy.Hp <= item.Value) continue;
            enemy.Hp = item.Value;
        }
        // Recomputed so the HP changes from the sync are reflected in this turn's state.
        turnInfo_.CurrentState = GetGameState();
    }

    // 終了ゲーム状態
    private BattleInfo.GameState GetGameState()
    {
        // Checks run in a fixed priority: disconnect, terminate, all allies down (Lose), escape,
        // all enemies down (Win). So a loss outranks an escape requested the same turn, and losing
        // outranks winning when both teams are wiped.
        if (FinishRequest == BattleInfo.GameFinishRequest.MultiDisconnect)
            return BattleInfo.GameState.MultiDisconnect;
        if (FinishRequest == BattleInfo.GameFinishRequest.Terminate)
            return BattleInfo.GameState.Terminate;
        // 味方死亡
        if (!HasSurvivor(BattleInfo.Team.Ally))
            return BattleInfo.GameState.Lose;
        // 逃走
        if (FinishRequest == BattleInfo.GameFinishRequest.Escape)
            return BattleInfo.GameState.Escape;
        // 敵死亡
        if (!HasSurvivor(BattleInfo.Team.Enemy))
            return BattleInfo.GameState.Win;
        return BattleInfo.GameState.Progress;
    }

    public virtual void SetTarget(BattleAvatar<T> avatar)
    {
        // Player targeting is accepted only for a non-null, targetable avatar during the ally
        // action phase; it plays Se.SOk and targets within the avatar's own team.
        if (avatar == null) return;
        if (CurrentPhase != BattleInfo.Phase.AllyAction) return;
        if (!avatar.IsTargetable) return;

        AudioManager.PlaySe(Se.SOk);
        Members.SetTarget(avatar, avatar.Team);
    }

    public void SetReplayTarget(BattleAvatar<T> avatar, BattleInfo.Team team)
    {
        // Unlike SetTarget, replay targeting applies no phase or targetable check and plays no
        // sound.
        if (avatar != null) Members.SetTarget(avatar, avatar.Team);
    }

    public void ResetTarget(BattleInfo.Team team)
    {
        Members.ResetTarget(team);
    }

    // ターゲットにできるかどうかのセット
    // 現状BattleTutorialからしか使われない
    public void SetTargetInputEnable(BattleInfo.Team team, int order, bool enable)
    {
        // A non-negative order changes only the ally with that alignment order; a negative order
        // changes every ally of the team.
        if (order >= 0)
        {
            var target = GetAllies(team).FirstOrDefault(a => a.Data.AlignmentOrder == order);
            target.IsTargetable = enable;
        }
        else
        {
            foreach (var target in GetAllies(team))
                target.IsTargetable = enable;
        }
    }

    // 逃走リクエスト
    public bool Escape()
    {
        // Allies are made non-actable and the ally action queue is cleared before the Escape
        // request is posted, so queued actions are dropped; GetGameState then reports Escape
        // unless all allies are down.
        if (!IsEscapable) return false;
        foreach (var a in Members.Allies) a.IsActable = false;
        var phase = GetPhaseController<AllyActionPhase<T>>(BattleInfo.Phase.AllyAction);
        phase.ClearActionRequestQueue();
        FinishRequest = BattleInfo.GameFinishRequest.Escape;
        return true;
    }
    // 終了リクエスト
    public bool Terminate()
    {
        // Always returns true; the request goes through the merging setter like any other.
        FinishRequest = BattleInfo.GameFinishRequest.Terminate;
        return true;
    }
    // マルチ切断
    public bool MultiBattleDisconnected()
    {
        FinishRequest = BattleInfo.GameFinishRequest.MultiDisconnect;
        return true;
    }

    private void OnWaveStart()
    {
        // Each wave begins by passing None through the merging setter and clearing the enemy
        // team's target.
        FinishRequest = BattleInfo.GameFinishRequest.None;
        Members.ResetTarget(BattleInfo.Team.Enemy);
    }

    private void SetupAvatar(IEnumerable<BattleAvatar<T>> avatars)
    {
        // Subscribes this ruler to each avatar's hit and death events, then runs Setup with the
        // cache's IsFirstCache flag.
        foreach (var a in avatars)
        {
          // ダメージ
          a.OnAvatarHitRecieved += OnAvatarHitRecieved;
          // 死んだか
          a.OnAvatarDead += OnAvatarDead;
          // キャッシュ付きソースはまだキャッシュ生成されてない
          a.Setup(CacheHolder.IsFirstCache);
        }
    }

    private void OnAvatarHitRecieved(BattleHitInfo<T> hitInfo)
    {
        // Only ally-to-enemy hits are recorded: non-heal amounts go to the attacker's damage
        // record by alignment order, and connected multiplayer battles also store the hit as turn
        // data. The handler callback below sees every hit, whatever its direction.
        if (hitInfo.ActAlly2Enemy)
        {
            if (!CommandProperty.IsHealCommand(hitInfo.CommandEffectType))
                RecordData.SetDamageStrike(hitInfo.Attacker.Data.AlignmentOrder,hitInfo.Amount);
            // マルチ時であればターンデータを保存
            if (Battle.IsMultiBattleConnecting)
            {
                Battle.GetMultiController().N(c => c.RecordTurnData(hitInfo));
            }
        }
        if (eventHandler_.onAvatarHitRecieved_ != null) 
            eventHandler_.onAvatarHitRecieved_(hitInfo);
    }

    private void OnFinished(BattleInfo.GameState state)
    {
        if (eventHandler_.onFinished_ == null) return;
        // Every ally's data is cast to BattleYaorozuData; an explicit cast of another type throws
        // InvalidCastException.
        var allies = Members.Allies.Select(v => (BattleYaorozuData)v.Data).ToList();
        eventHandler_.onFinished_(new BattleFinishedData(state, allies, RecordData));
    }

    private void OnAvatarDead(BattleDeadInfo<T> deadInfo)
    {
        // ターゲットだった場合はターゲット再設定
        if (Members.IsTarget(deadInfo.deadman_))
        {
            Members.ResetTarget(deadInfo.deadman_.Team);
        }
    }

    public void SetAllyActionPhaseCache()
    {
        CacheHolder.SetAllyActionPhase(TurnNo, Members);
    }

    public void SetActionCache(BattleAvatar<T> attacker, CommandData command)
    {
        // Records only during the ally action phase; a missing ally or enemy target is stored as
        // order -1.
        if (CurrentPhase != BattleInfo.Phase.AllyAction) return;
        var enemy = GetTargetEnemy();
        int enemyOrder = enemy != null ? enemy.Data.AlignmentOrder : -1;
        var ally = GetTargetAlly();
        int allyOrder = ally != null ? ally.Data.AlignmentOrder : -1;
        CacheHolder.SetAction(attacker.Data.AlignmentOrder, command.Id, command.CommandType, allyOrder, enemyOrder);
    }

    public void SetBattleFinishedCache(BattleResult data)
    {
        CacheHolder.SetBattleFinished(data, Members.AllyAvatars);
    }

    // コマンド実行条件
    public BattleCommandOption GetCommandOption(BattleCharacterData attacker)
    {
        // Enemies and null attackers get the default option; allies get the current combo
        // correction in the middle slot with the other two factors at 1.0.
        if (attacker == null || attacker.Team == BattleInfo.Team.Enemy)
            return BattleCommandOption.default_;
        return new BattleCommandOption(1.0f, GetComboCorrection(), 1.0f);
    }

    // 戦闘中の効果
    public float GetComboCorrection()
    {
        // Derived from the running combo count and the team-wide grace coefficient for combo
        // increases.
        var corrector = BattleCalculator.CalcComboCorrection(Combo, Members.TeamEntireGrace.ComboUpCoef);
        return corrector;
    }

    // 荒神
    public List<BattleAragamiAvatar<T>> GetAragamiAvatars()
    {
        return Members.GetAragamiAvatars();
    }
    // 敵取得
    public List<BattleAvatar<T>> GetEnemies(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.GetEnemies(team);
    }
    // 味方取得
    public List<BattleAvatar<T>> GetAllies(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.GetAllies(team);
    }
    // 生存している味方取得
    public List<BattleAvatar<T>> GetAliveAlly(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.GetAliveAlly(team);
    }
    // 味方ターゲット
    public BattleAvatar<T> GetTargetAlly(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.GetTargetAlly(team);
    }
    // 敵ターゲット
    public BattleAvatar<T> GetTargetEnemy(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.GetTargetEnemy(team);
    }

    public IEnumerable<BattleAvatar<T>> GetIAllies(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.GetIAllies(team);
    }

    public IEnumerable<BattleAvatar<T>> GetIAliveAllies(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.GetIAliveAllies(team);
    }

    public bool HasSurvivor(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        return Members.HasSurvivor(team);
    }

    public IEnumerable<BattleAvatar<T>> GetIEnemies(BattleInfo.Team team = BattleInfo.Team.Ally)
    {
        // Returns the same list as GetEnemies, typed as a sequence.
        return Members.GetEnemies(team);
    }

    public IEnumerable<BattleAragamiAvatar<T>> GetIAragamiAvatars()
    {
        return Members.GetIAragamiAvatars();
    }
}
