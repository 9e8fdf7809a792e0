/*
 * Runs one map quest from start to finish on a singleton. StartQuest makes fresh MapData and runs
 * Execute in the proxy's Start slot. Execute checks the start with the server, picks a single or
 * multiplayer web requester, initializes the quest controller, loads the map, places action points
 * and fog, then hands off to WaitForStartAction. OnQuestFinished is only started by QuestFinish,
 * which runs it in the Finish slot and stops any Start routine; it sends rewards, saves or deletes
 * the cache, unloads the field and calls the caller's callback. The static members check IsValid
 * first, so callers get false, null, 0 or Progress when no instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using starling;
using AlneTec;
using Telemetry;

public class MapBody : SingletonBehaviour<MapBody> {

    //ゲーム外のUIの情報を取る
    [SerializeField]
    EventSystem eventSystem_;
    public EventSystem EventSystem { get { return eventSystem_; } }

    CachedObject<MapParameterMasterData> parameter_ = MapParameterMasterData.CreateCache();     // マップ関連のパラメータ  

    bool isActionPointSetupSuccess_;

    /// <summary>
    /// True only when the singleton and MapField both exist and MapField has a play region.
    /// GetQuestID and IsMovable depend on it, so they give 0 and false until a region is set.
    /// </summary>
    public static bool Available {
        get { return IsValid && MapField.IsValid && MapField.Instance.PlayRegion != null; }
    }

    /// <summary>
    /// True while the coroutine proxy reports a routine through Exist(). This feeds
    /// MapFieldUpdatable, which blocks field updates during start, finish and relocation work.
    /// </summary>
    public static bool UnderAnimation {
        get { return IsValid && Instance.CoroutineProxy != null && Instance.CoroutineProxy.Exist(); }
    }

    public static bool MapFieldUpdatable {
        // The field may update only when a map region exists, no map action is executing and no
        // proxy routine is running.
        get { return Available && !MapActionExecuter.UnderActing && !UnderAnimation; }
    }

    public static MapGameState GameState {
        // With no instance the getter reports Progress and the setter does nothing.
        get { return IsValid ? Instance.MapData.MapGameState : MapGameState.Progress; }
        set { if (IsValid) { Instance.MapData.MapGameState = value; } }
    }

    public static bool IsMultiConnect {
        // Depends on the live network state, not the quest type, so it can differ from
        // IsMultiQuest, for example when a multiplayer quest failed to connect.
        get { return IsValid && MonobitNetwork.isConnect && MonobitNetwork.inRoom; }
    }
    public static bool IsMapMultiQuest {
        get { return IsValid && Instance.GameData != null && Instance.GameData.QuestData.IsMapMultiQuest; }
    }
    public static bool IsMultiQuest {
        get { return IsValid && Instance.GameData != null && Instance.GameData.QuestData.IsMultiQuest; }
    }
    public static bool IsMultiHost {
        // Host and client are worked out from the quest type plus the host flag. IsMultiClient is
        // therefore true for any multiplayer quest where this side is not host, even while
        // disconnected.
        get { return IsMultiQuest && MonobitNetwork.isHost; }
    }
    public static bool IsMultiClient {
        get { return IsMultiQuest && !MonobitNetwork.isHost; }
    }

    /// <summary>クエストが終了（または終了処理中）か</summary>
    public static bool IsQuestFinished {
        get {
            // Reads false before StartQuest has made MapData. Otherwise it turns true as soon as
            // the Finish routine runs, before OnQuestFinished sets the state to Finish, so the
            // finishing window counts as finished.
            if (!IsValid || Instance.MapData == null || Instance.CoroutineProxy == null) {
                return false;
            }
            return Instance.CoroutineProxy.IsRunningOrDefault(Proxy.RoutineType.Finish) || Instance.MapData.MapGameState == MapGameState.Finish;
        }
    }

    public static int GetQuestID() {
        // Needs Available, not just IsValid, so it returns 0 until a play region exists even if
        // game data is present.
        return Available ? Instance.GameData.QuestData.MasterData.id_ : 0;
    }

    public static Camera GetMapCamera() {
        return IsValid ? Instance.MapCamera : null;
    }

    public static QuestGameData GetGameData() {
        return IsValid ? Instance.GameData : null;
    }

    public static MapLocalCacheData GetCacheData() {
        return IsValid && Instance.Cache != null ? Instance.Cache.CacheData : null;
    }

    public static MapCacheHolder GetCache() {
        return IsValid ? Instance.Cache : null;
    }

    public static MapActionWebRequester GetWebRequester() {
        return IsValid ? Instance.ActionWebRequester : null;
    }

    public static void RequestLocalSave() {
        var cache = GetCache();
        if (cache != null) {
            cache.LocalSave();
        }
    }

    public static MapMultiLocalCacheData GetMultiCacheData() {
        return IsValid && Instance.Cache != null ? Instance.Cache.MultiCacheData : null;
    }

    public static bool IsCacheRestoreAll {
        // Needs the holder to report a full restore and to actually hold cache data. The flag
        // alone is not enough.
        get { return IsValid && Instance.Cache != null && Instance.Cache.IsRestoreAll && Instance.Cache.CacheData != null; }
    }

    public static MapMultiController GetMultiController() {
        return IsValid ? Instance.MultiController : null;
    }

    public static bool IsMovable {
        get { return Available && Instance.MapData.IsMovable; }
    }

    public static MapParameterMasterData Parameter {
        get { return IsValid ? Instance.parameter_.I : null; }
    }

    public static MapMultiParameter MultiParam {
        get { return IsValid ? Instance.cachedMultiParam_.I : null; }
    }

    //clientは何もしなくていいのでCandidatePointDataSetの生成をスキップ
    bool IsSkipCandidateSearch { get { return IsMultiConnect && !MonobitNetwork.isHost; } }

    /// <summary>
    /// 起動を完了しているか
    /// </summary>
    public bool IsStarted { get { return CoroutineProxy != null && !CoroutineProxy.IsRunning(Proxy.RoutineType.Start); } }

    /// <summary> マップクエストの進行管理 </summary>
    QuestController cachedController_ = new QuestController();

    /// <summary>
    /// Each finder is built with an object name and resolved against a parent on access. The canvas
    /// is looked up under the "Root" interior object, not under this transform, so it must sit
    /// inside that hierarchy.
    /// </summary>
    CachedComponentFinder<Transform> cachedInteriorObjects_ = new CachedComponentFinder<Transform>("Root");
    CachedComponentFinder<Canvas> cachedMapCanvas_ = new CachedComponentFinder<Canvas>("MapFieldCanvas");
    CachedComponentFinder<MapMultiController> cachedMapMultiController_ = new CachedComponentFinder<MapMultiController>("MultiController");

    /// <summary>
    /// Loaded by name from the map parameter data folder and read through MultiParam.
    /// </summary>
    CachedObject<MapMultiParameter> cachedMultiParam_ = new CachedObject<MapMultiParameter>(
      "MapMultiParameter", ResourceLoader.DataFolder.MapParameter);


    public Transform InteriorObjects { get { return cachedInteriorObjects_.GetComponent(transform); } }
    public Canvas MapCanvas { get { return cachedMapCanvas_.GetComponent(InteriorObjects); } }
    public MapMultiController MultiController { get { return cachedMapMultiController_.GetComponent(transform); } }

    public QuestController Controller { get { return cachedController_; } }

    /// <summary>
    /// Virtual so a subclass can supply game data from somewhere other than the quest controller.
    /// </summary>
    public virtual QuestGameData GameData { get { return Controller.GameData; } }
    /// <summary>
    /// Start polls this until it is non-null, which means until the controller holds game data.
    /// </summary>
    public QuestData QuestData { get { return GameData.N(g => g.QuestData); } }

    /// <summary>
    /// Replaced with a new instance by every StartQuest call, so state from a previous quest does
    /// not carry over.
    /// </summary>
    public MapData MapData { get; protected set; }
    public Camera MapCamera { get { return MapCanvas.worldCamera; } }

    MapQuiz mapQuiz_ = new MapQuiz(); // クイズ用

    public MapActionWebRequester ActionWebRequester { get; protected set; }
    MapCacheHolder cacheHolder_ = new MapCacheHolder();

    public MapQuiz MapQuiz { get { return mapQuiz_; } }
    public MapCacheHolder Cache { get { return cacheHolder_; } }

    /// <summary>
    /// Holds the Start, Finish and Relocate routines. Static properties and QuestFinish inspect it
    /// to tell which phase is running.
    /// </summary>
    Proxy CoroutineProxy { get; set; }


    protected override void OnAwake() {
        base.OnAwake();
        // Created in OnAwake so that QuestFinish, IsStarted and the static properties find a proxy
        // before Start or StartQuest runs.
        CoroutineProxy = gameObject.GetOrAddComponent<Proxy>();
    }

    IEnumerator Start() {
        // Applies the grace-based zoom bonus to the shared parameter before anything waits. The
        // coroutine then keeps running across frames until quest data appears.
        Parameter.AdditionalMinZoom = CalcAdditionalMapMinScale();

        yield return new WaitUntil(() => QuestData != null);

        // チュートリアルマネージャ挿入
        if (QuestData.IsTutorial) {
            // The tutorial manager is only added once quest data exists, because IsTutorial is
            // read from it.
            gameObject.GetOrAddComponent<MapTutorialManager>();
        }
    }

    private void Update() {
        // Undoes HideMap: once an action executer exists and no action is running, the interior
        // root is reactivated on the next frame.
        if (MapActionExecuter.IsValid && !MapActionExecuter.UnderActing) {
            if (!InteriorObjects.gameObject.activeSelf) {
                ShowMap();
            }
        }
    }

    // マップ内セーブ
    void LateUpdate() {
        // Runs after every Update, so any save the cache requests during the frame is checked in
        // that same frame.
        if (Cache != null) Cache.SaveCheck();
    }

    protected override void OnFinalize() {
        base.OnFinalize();
        // Stops the Start routine in the proxy slot when this object is finalized.
        if (CoroutineProxy.IsRunning(Proxy.RoutineType.Start)) {
            CoroutineProxy.Stop(Proxy.RoutineType.Start);
        }
    }

    //クエスト開始の起動点
    public void StartQuest(QuestStartData startData, System.Action<QuestResultData> onQuestFinished = null) {
        // マルチクエストキャッシュは削除しとく
        BattleCacheData.Delete(BattleGameData.Type.MultiQuest);

        // キャッシュを使わないかマルチならシングルのも
        if (!startData.IsUseCache || IsMultiQuest) {
            // The single-player battle cache is kept only when the start data allows cache use and
            // the quest is not multiplayer.
            BattleCacheData.Delete(BattleGameData.Type.Quest);
        }

        // クエスト終了時のコールバック
        if (onQuestFinished != null) {
            // A null callback keeps the one already stored instead of clearing it.
            onQuestFinished_ = onQuestFinished;
        }

        //マップゲーム中のデータを新しく作る
        MapData = new MapData();

        // Execute runs in the Start slot. IsStarted, OnFinalize and QuestFinish all check and stop
        // that slot.
        CoroutineProxy.StartAnyway(Proxy.RoutineType.Start,Execute(startData),null);
    }

    /// <summary>
    /// クエストを始める詳細処理
    /// </summary>
    IEnumerator Execute(QuestStartData startData) {
        // 開始可能かサーバーに確認
        Ref<bool> isStartResult = new Ref<bool>(true);
        // The server check writes into isStartResult. On failure QuestFinish also stops this Start
        // routine, and the yield break ends it at once.
        yield return startData.StartQuest(Cache, isStartResult);
        if (!isStartResult) {
            QuestFinish(QuestResultData.FinishReason.StartFailed);
            yield break;
        }

        // The description dialog is given a condition that turns true once this flag is set after
        // the HUD is ready, or once the Finish routine runs. The lambda captures this local, so
        // setting it later is seen.
        bool descriptionCloseFlg = false;
        // マルチ接続失敗後は、ルーム作成失敗ダイアログが出ていると思われるので表示しない
        if (!MultiController.IsConnectFailed) {
            var waitUntil = new UnityEngine.WaitUntil(() => {
                return descriptionCloseFlg || CoroutineProxy.IsRunning(Proxy.RoutineType.Finish);
            });
            TopDialogManager.Instance.OnShowSimple(startData.QuestData.MasterData.name_, startData.QuestData.MasterData.description_, waitUntil);
        }

        // マルチ接続を開始
        if (IsMultiConnect) {
            // The multiplayer requester wraps the controller. Its update loop is started with
            // plain StartCoroutine, not through the proxy, so stopping the Start slot does not
            // stop it.
            yield return MultiController.Initialize(startData.QuestPlayerId, startData.PartyList);
            ActionWebRequester = new MapActionMultiWebRequester(MultiController);

            StartCoroutine(ActionWebRequester.RequestUpdate());
        } else {
            ActionWebRequester = new MapActionWebRequester();
        }

        // BGM取得
        string bgmName = startData.QuestData.BgmFileName;
        // A non-empty BGM name in a valid cache overrides the quest's default, so a resumed quest
        // plays the track saved in the cache.
        string cacheBgmName = Cache.GetValidCache().N(c => c.PlayBgmName);
        if (!cacheBgmName.IsNullOrEmpty()) {
            bgmName = cacheBgmName;
        }

        // BGM再生(※処理が重いので地図生成処理と同時に走らせる)
        AudioManager.PlayBgm(bgmName, 0.5f);

        // ガイド行動マスを取得
        int guideActionPointId = Cache.GetValidCache().N(c => c.QuestStatus.GuideActionPointId);

        // 通信中表示が終わるのを待つ
        yield return new WaitWhile(() => NetworkIndicator.IsShow);
        // 座標取得中バナー表示開始
        MapBannerManager.Instance.ShowMapCreatingBanner();

        // Declared outside the using block so the load result survives after the banner is hidden.
        // It is checked again below and passed to WaitForStartAction.
        Ref<MapLoadResult> mapLoadResult = new Ref<MapLoadResult>();
        // 座標取得中バナー終了
        using (new DisposableAction(MapBannerManager.Instance.HideMapCreatingBanner)) {

            Ref<bool> isMultiResult = new Ref<bool>(true);
            yield return Controller.Initialize(startData,Cache, isMultiResult);
            // Controller initialization reports multiplayer failure through isMultiResult. A yield
            // break inside the using block still runs the dispose action, so the banner hides on
            // these early returns too.
            if (!isMultiResult) {
                QuestFinish(QuestResultData.FinishReason.StartFailed);
                yield break;
            }

            // マルチのキャッシュ復元
            if (Cache.MultiCacheData != null && startData.IsUseCache) {
                // The multiplayer cache is only restored when one exists and the start data allows
                // cache use.
                yield return MultiController.SendRestoreDataRequest(true);
            }
            //サーバーから地図を取得
            yield return WaitForLoadMap(mapLoadResult);
            // A map error ends the quest as Interrupt. Other failures, such as
            // CreateActionPointError, go on, so WaitForStartAction can offer relocation.
            if (RefEx.Get<MapLoadResult>(mapLoadResult).IsMapError()) {
                QuestFinish(QuestResultData.FinishReason.Interrupt);
                yield break;
            }

            // 座標取得直後にRegion情報を設定（セーブ対象）
            var cacheData = GetCacheData();
            // Runs after WaitForLoadMap has placed action points. For a cache that is not being
            // restored, the region setup time is set to DateTime.MinValue and a save is requested
            // at once.
            if (cacheData != null && !cacheData.IsRestore) {
                cacheData.SetMapRegionSetUpTime(System.DateTime.MinValue);
                cacheData.RequestSave();
            }

            // 前回落ちたところから
            Cache.RestoreCheckPoint();

            // チュートリアル対応：地図生成完了通知
            MapTutorialManager.SendTelemetryIfTutorialQuest(TutorialRecord.Stage.MapStart);

            // パーティモデル生成
            CreatePatry(startData.PartyList, startData.QuestPlayerId);

            // Waits one frame before the using block ends and the banner hides.
            yield return null;
        }
        // Only a connected multiplayer session stops here on a failed load. Single-player failures
        // continue to WaitForStartAction, which offers relocation.
        if (!RefEx.Get<MapLoadResult>(mapLoadResult).IsSuccess() && IsMultiConnect) {
            // エラー到達済み
            yield break;
        }

        //演出
        yield return Yatanokagami.SetAnimation(Yatanokagami.AnimationType.Map);

        // ヘッダー・フッター制御
        MapHud.Instance.Initialize(startData.PartyList);

        // フッターボタン動かないように
        MapHud.Instance.SetFooterTouchEnable(false);
        // The footer is shown with touch disabled. Touch is disabled again after the header
        // appears and only turned back on when WaitForStartAction ends.
        MapHud.Instance.ShowFooter();

        //お知らせダイアログの待ちを解除する
        descriptionCloseFlg = true;

        // シームレス遷移対応
        yield return FadeManager.StartFade(FadeManager.FadeType.MAP_FADE_IN, 0.5f);

        // ヘッダーを描画
        yield return MapHud.Instance.OnShowHeader();
        // 行動制御の準備
        MapActionHud.Instance.SetUp();

        // 画面演出が終わっても触れないように
        MapHud.Instance.SetFooterTouchEnable(false);

        using (new DisposableAction(() => {
            MapHud.Instance.SetFooterTouchEnable(true);
        })) {
            // The dispose action turns footer touch back on whether WaitForStartAction finishes
            // normally or breaks after a retire.
            yield return WaitForStartAction((MapLoadResult)mapLoadResult, guideActionPointId);
        }
    }

    //地図読み込み後に行動を開始する
    IEnumerator WaitForStartAction(MapLoadResult mapLoadResult, int guideApUniqId) {

        // クリア済みで即座にクエストを終わらせるか？
        bool clearImmediately = GameData.IsGameClear() && !GameData.QuestData.MasterData.continueOnFinishedFlg;

        // 行動再開か？
        bool underAction = Cache.IsPlayingAction;

        // エラーダイアログで止めるか
        bool showMapLoadFailedDialog = !mapLoadResult.IsSuccess() && !clearImmediately;

        // The relocation prompt comes before Controller.Execute unless an action is being resumed.
        // In that case Execute runs first and the prompt follows. Example: resumed action, failed
        // load, quest not cleared means Execute first, then the dialog below.
        if (!underAction && showMapLoadFailedDialog) {
            Ref<bool> retire = new Ref<bool>(false);
            yield return WaitUntilCreateApOrRetire(retire);
            if (retire) {
                yield break;
            }
        }

        // ガイド行動マスを設定
        Cache.QuestStatus.GuideActionPointId = guideApUniqId;

         // Hands control to the quest controller with the cache and the setup flag field.
         yield return Controller.Execute(Cache,isActionPointSetupSuccess_);

        if (underAction && showMapLoadFailedDialog) {
            Ref<bool> retire = new Ref<bool>(false);
            yield return WaitUntilCreateApOrRetire(retire);
            if (retire) {
                yield break;
            }
        }

        // クリア済みなら即終了
        if (clearImmediately) {
            // A cleared quest without continueOnFinishedFlg ends as Clear. Otherwise game over is
            // only checked if no finish is already under way.
            QuestFinish(QuestResultData.FinishReason.Clear);
        } else if (!IsQuestFinished) {
            CheckGameOver();
        }
    }

    /// <summary>クエスト失敗判定</summary>
    public static void CheckGameOverOrSkip() {
        // Quietly does nothing when no instance exists, so callers need no IsValid check.
        if (IsValid) {
            Instance.CheckGameOver();
        }
    }

    /// <summary>
    /// With no game data nothing is checked. Otherwise the quest either fails or every party
    /// member's Hp is raised to at least 1.
    /// </summary>
    void CheckGameOver() {
        if (GameData == null) {
            return;
        }

        if (GameData.IsGameOver()) {
            Instance.QuestFinish(QuestResultData.FinishReason.Failed);
        } else {
            // 1未満はサーバーで死亡判定になる
            foreach (var chara in GameData.PartyList) {
                // Examples: Hp 0 becomes 1, Hp -5 becomes 1, Hp 30 stays 30.
                chara.Hp = Mathf.Max(1, chara.Hp);
            }
        }
    }

    /// <summary> 再配置を選ぶ限り地図を再取得し、成功するかリタイアするまで待つ </summary>
    IEnumerator WaitUntilCreateApOrRetire(Ref<bool> isRetire) {
        // One result holder is reused across retries. Each pass asks again, and an answer index of
        // 0 means retire. The loop ends on a successful relocation or a retire, and isRetire
        // reports which one.
        Ref<MapLoadResult> result = new Ref<MapLoadResult>();
        do {
            bool retire = false;
            yield return TopDialogManager.Instance.ShowYesNo(MixedTextStringEx.ToMixed("UnknownErrorDiagTitle"),
                MixedTextStringEx.ToMixed("ActionPointPlaceError"), index => retire = index == 0, "再配置", "リタイア");
            if (retire) {
                // Retiring goes through QuestFinish, which also sends the retire to other players
                // in a connected multiplayer session.
                QuestFinish(QuestResultData.FinishReason.Retire);
                RefEx.Set<bool>(isRetire, true);
                yield break;
            }
            yield return WaitForRelocateMap(result);
        } while (!RefEx.Get<MapLoadResult>(result).IsSuccess());
        // Reached only after a relocation returned Success.
        RefEx.Set<bool>(isRetire, false);
    }

    /// <summary> 地図取得 </summary>
    IEnumerator WaitForLoadMap(Ref<MapLoadResult> loadMapResult) {
        // A connected non-host passes a null candidate holder, so MapField.LoadMap has no
        // candidate set to fill.
        Ref<CandidatePointDataSet> candidates = IsSkipCandidateSearch ? null : new Ref<CandidatePointDataSet>();

        Ref<bool> isTooFar = new Ref<bool>();
        yield return MapField.Instance.LoadMap(candidates, isTooFar, loadMapResult);

        // Shows a dialog only for LoadMapError. Other results pass through silently here.
        yield return WaitForCheckLoadMapErrorResult(RefEx.Get<MapLoadResult>(loadMapResult));

        // Map objects are only built on Success. WaitForCreateMapObjects can then downgrade the
        // shared result to CreateActionPointError, which the callers check.
        if (RefEx.Get<MapLoadResult>(loadMapResult) == MapLoadResult.Success) {
            yield return WaitForCreateMapObjects((CandidatePointDataSet)candidates, false, (bool)isTooFar, loadMapResult);
        }
        yield return null;
    }

    /// <summary> 座標の再取得 </summary>
    IEnumerator WaitForRelocateMap(Ref<MapLoadResult> loadMapResult) {
        // Relocation hides the HUD, fades out, reloads the map and rebuilds objects with reload
        // set and isTooFar false, then fades back in and shows the HUD even after a failure.
        MapHud.Instance.HideHeaderFooter();   // フッターを非表示

        yield return FadeManager.StartFade(FadeManager.FadeType.MAP_FADE_OUT, .5f);

        Ref<CandidatePointDataSet> candidates = IsSkipCandidateSearch ? null : new Ref<CandidatePointDataSet>();
        yield return MapField.Instance.ReloapMap(candidates, loadMapResult);

        yield return WaitForCheckLoadMapErrorResult(RefEx.Get<MapLoadResult>(loadMapResult));

        if (RefEx.Get<MapLoadResult>(loadMapResult) == MapLoadResult.Success) {
            yield return WaitForCreateMapObjects((CandidatePointDataSet)candidates, true, false, loadMapResult);
        } else {
            // Any relocation result other than Success ends the quest as Interrupt, after the
            // error dialog for LoadMapError.
            QuestFinish(QuestResultData.FinishReason.Interrupt);
        }

        yield return FadeManager.StartFade(FadeManager.FadeType.MAP_FADE_IN, .5f);
        MapHud.Instance.ShowHeaderFooter();
    }

    /// <summary> マップオブジェクト生成 </summary>
    IEnumerator WaitForCreateMapObjects(CandidatePointDataSet candidates, bool reload, bool isTooFar, Ref<MapLoadResult> mapLoadResult) {
        // Without a usable field, a Success result becomes CreateActionPointError so callers don't
        // treat the map as ready. Any error already stored is kept.
        if (!MapField.Available) {
            if (RefEx.Get<MapLoadResult>(mapLoadResult).IsSuccess()) {
                RefEx.Set<MapLoadResult>(mapLoadResult, MapLoadResult.CreateActionPointError);
            }
            yield break;
        }

        // Weights are loaded before the search because the search reads BigBlockHolder's heat map.
        yield return BigBlockHolder.LoadWeightsOrSkip(MapField.Instance.PlayRegion);

        Ref<bool> success = new Ref<bool>();
        //探索
        yield return WaitForCreateActionPoint(candidates, reload, isTooFar, success);
        if (!success) {
            RefEx.Set<MapLoadResult>(mapLoadResult, MapLoadResult.CreateActionPointError);
            yield break;
        }
        // Fog is only created after action points were placed successfully.
        CreateFog(MapField.Instance.PlayRegion);
    }

    /// <summary> 瘴気生成: the quest's fog over the play region, its cells away from the radar's circle first </summary>
    void CreateFog(PlayableRegion playRegion) {
        // The fog count comes from the parameter's count for the quest's fog density, split by
        // FogUtility.FogNum with the event density. Positions are picked on a grid sized from
        // MapSizeMeter and RaderRadius in fog grid cells.
        var fog = SingletonBehaviour<FogManager>.Instance;
        var quest = GameData.QuestData.MasterData;
        var option = new MapFogOption(quest.fogDensity_, quest.fogEventDensity_, null);
        fog.BeforeSetup(playRegion, option.eventFogPrefabName_);
        var nums = FogUtility.FogNum(Parameter.GetFogNum(option.fogDensity_), option.densities_, option.eventFogDensity_);
        fog.CreateInstance(FogUtility.GetFogPositions(nums, fog.Param.GetGridNum(Parameter.MapSizeMeter), fog.Param.GetGridNum(Parameter.RaderRadius)), false, null);
    }

    // ロードマップの結果をエラー表示
    IEnumerator WaitForCheckLoadMapErrorResult(MapLoadResult result) {

        // Only LoadMapError gets a dialog. The coroutine ends once the dialog is done.
        if (result == MapLoadResult.LoadMapError) {
            yield return TopDialogManager.Instance.ShowOk("生成エラー", "地図を取得できませんでした", "閉じる", null);
            yield break;
        }
    }

    /// <summary>
    /// Chooses how action points are produced: recalculated on reload, searched fresh, restored
    /// from the cache, or received from the host by a multiplayer client. The CPU work runs through
    /// UniRx Observable.Start, and StartAsCoroutine writes its result back into result.
    /// </summary>
    IEnumerator WaitForCreateActionPoint(CandidatePointDataSet candidates, bool reload, bool toofar, Ref<bool> success) {

        PlayableRegion playRegion = MapField.Instance.PlayRegion;

        // The manager is set up before every path, including the client path that only receives
        // data.
        ActionPointManager.Instance.SetUp();

        // Stays Failed when a non-client has no candidate set, so that case counts as a failed
        // setup.
        ActionPointManager.SearchResult result = ActionPointManager.SearchResult.Failed;

        // マルチクライアントでない場合のみ探索
        if (!IsSkipCandidateSearch) {

            if (candidates != null) {
                var heatMap = BigBlockHolder.Instance.HeatMap;

                // 再取得
                if (reload && ActionPointManager.Initialized) {
                    // Recalculation is only chosen when the manager was already initialized.
                    // Otherwise a reload falls through to the search or restore path.
                    yield return Observable.Start(() => ActionPointManager.Instance.ReCalcActionPointInfo(
                        playRegion,
                        GameData,
                        candidates,
                        Parameter,
                        heatMap))
                            .StartAsCoroutine(r => result = r);
                } else {
                    // The multiplayer controller is passed only for multiplayer quests.
                    ActionPointDataHolder.Param uniqIdParam = new ActionPointDataHolder.Param(IsMultiQuest ? MultiController : null);

                    // 新規作成
                    if (Cache.NeedSearchActionPoint()) {
                        yield return Observable.Start(() => ActionPointManager.Instance.SearchActionPointInfo(
                            playRegion,
                            GameData,
                            candidates,
                            Parameter,
                            heatMap,
                            uniqIdParam))
                                .StartAsCoroutine(r => result = r);
                    }
                    // リストア
                    else {

                        // Quest data gets the cached action points back before the restore
                        // calculation runs.
                        GameData.QuestData.RestoreCacheActionPoints(Cache.CacheData.ActionPoints);

                        yield return Observable.Start(() => ActionPointManager.Instance.RestoreActionPointInfo(
                            playRegion,
                            GameData,
                            Cache.CacheData,
                            candidates,
                            Parameter,
                            toofar,
                            heatMap,
                            uniqIdParam))
                                .StartAsCoroutine(r => result = r);
                    }
                }
            }

        } else {

            // マルチ参加でマスがない場合はホスト待ち
            if (!ActionPointManager.Initialized) {
                Ref<bool> syncSuccess = new Ref<bool>();
                // A client waits for the host's action point data only when it has none yet. A
                // failed sync ends the quest as ForceQuit.
                yield return MultiController.WaitUntilRecvActionPointInfo(syncSuccess);

                // 同期失敗
                if (!syncSuccess) {
                    yield return TopDialogManager.Instance.ShowOkWithId("ConnectionErrorDiagTitle", "MultiCreateFailedQuestForFailSyncHost");
                    QuestFinish(QuestResultData.FinishReason.ForceQuit);
                    yield break;
                }
            }

            // A client takes whatever result the manager last recorded, from the host sync or from
            // an earlier run.
            result = ActionPointManager.Instance.LastSearchResult;
        }

        // インスタンス化
        ActionPointManager.Instance.CreateInstance(playRegion);
        // Any result other than Failed counts as success. Restore counts too, but does not record
        // the region center again.
        success.V = result != ActionPointManager.SearchResult.Failed;
     
        if (success) {
            if (result != ActionPointManager.SearchResult.Restore) {
                // 地図位置を決める
                Cache.SetMapRegionSetup(playRegion.Center);
            }
        } else if (IsMultiConnect && MonobitNetwork.isHost) {
            // On host failure the clients are told, a dialog is shown and the quest is force-quit.
            // This path returns before the cache flag below is written.
            MultiController.SendFailedCreateHostActionPoint();   // ホスト側で行動生成に失敗した旨を各クライアントに通知
            yield return TopDialogManager.Instance.ShowOkWithId("ConnectionErrorDiagTitle", "MultiCreateFailedMap");
            QuestFinish(QuestResultData.FinishReason.ForceQuit);
            yield break;
        }

        // Reached on success, or on failure when this side is not a connected host. The cache
        // stores the outcome either way.
        Cache.SetActionPointSetUpSuccessEnable(success);
    }

    /// <summary>
    /// Does nothing unless the header allows relocation. StartIfNotWorking keeps relocations from
    /// overlapping, and the result holder is discarded.
    /// </summary>
    public void RelocateMap() {
        if (MapHeader.IsRelocatable()) {
            // 地図再取得
            CoroutineProxy.StartIfNotWorking(Proxy.RoutineType.Relocate, () => WaitForRelocateMap(new Ref<MapLoadResult>()));
        }
    }

    /// <summary> パーティの初期化 </summary>
    void CreatePatry(List<QuestCharacterData> party, int questMultiPlayerId) {
        // Party models are only created when the map field is available.
        if (MapField.Available) {
            MapCharacterModelManager.Instance.CreateModel(party, questMultiPlayerId);
        }
    }



    public void HideMap() {
        // Update reactivates this root once no map action is running.
        InteriorObjects.gameObject.SetActive(false);
    }

    public void ShowMap() {
        InteriorObjects.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns at once if already finished. It then waits a frame and for any running map action
    /// before marking the state Finish and letting the controller handle the result.
    /// </summary>
    IEnumerator OnQuestFinished(QuestResultData result) {
        //クエスト終了時
        if (MapData.MapGameState == MapGameState.Finish) { yield break; }

        yield return null;
        yield return new WaitWhile(() => MapActionExecuter.UnderActing);

        // 状態を終了に変更
        MapData.MapGameState = MapGameState.Finish;

        yield return Controller.Finished(result);

        // On a continuable clear, an answer index of 1 keeps playing: the game state is reset and
        // the routine ends without teardown, so a later QuestFinish can start Finish again.
        if (result.IsClearContinueable) {
            bool isContinue = true;
            yield return TopDialogManager.Instance.ShowYesNoWithId("MapKeepQuestTitle", "MapKeepQuestMsg", (a) => { isContinue = a == 1; });
            if (isContinue) {
                MapData.ResetGameState();
                yield break;
            }
        }

        MapHud.Instance.HideHeaderFooter(); // フッター非表示

        yield return Yatanokagami.SetAnimation(Yatanokagami.AnimationType.Hide);
        // If the last fade left the map faded out, for example during relocation, it fades back in
        // instantly before the home fade-out.
        if (FadeManager.Instance.LastRequestType == FadeManager.FadeType.MAP_FADE_OUT) {
            yield return FadeManager.StartFade(FadeManager.FadeType.MAP_FADE_IN, 0);
        }

        // 強制終了時はBGMフェードアウト
        if (result.Result == QuestResultData.FinishReason.Interrupt) {
            AudioManager.StopBgm(2f);
        }
        // シーン遷移前フェード
        yield return FadeManager.StartFade(FadeManager.FadeType.HOME_FADE_OUT, 0f);
        bool requestResult = false;

        // クエスト報酬送信
        yield return result.RequestQuestReward(r => requestResult = r);

        // エラー終了判定へ
        if (!requestResult) {
            // A failed reward request changes the reason to Interrupt before the save and BGM
            // decisions below read the result.
            result.SetReason(QuestResultData.FinishReason.Interrupt);
        }

        // キャッシュセーブ
        if (Cache != null) {
            // The daily move distance is updated and saved before the quest cache is saved or
            // deleted.
            Cache.QuestStatus.N(q => q.UpdateAndSaveTodayMoveMeter());

            //中断ならセーブ 完了したら削除
            if (result.IsInterrupt) {
                // Interrupted quests keep a network-saved cache for resuming. Any other outcome
                // deletes it.
                yield return Cache.NetworkRequestSave();
            } else {
                Cache.Delete();
            }
        }

        yield return BigBlockHolder.SaveSendWeightsOrSkip();

        // 終了
        yield return MapField.Instance.Unload();

        // The home BGM starts only for outcomes other than Interrupt. The Interrupt BGM was faded
        // out earlier.
        if (result.Result != QuestResultData.FinishReason.Interrupt) {
            AudioManager.PlayBgm(Bgm.BHome, 0.5f);
        }

        var gameData = result.GameData;
        // The friend request is only offered after a failed free quest that has game data and
        // quest data.
        if (gameData != null && gameData.QuestData != null
            && gameData.QuestData.IsFreeQuest && result.IsFailed) {
            // The helper is the last entry of PartyList, after however many members set out.
            yield return ApplyFriend(gameData.Helper, gameData.PartyList.Last());
        }

        // The caller's callback runs after teardown and the friend prompt, and before all dialogs
        // are hidden.
        if (onQuestFinished_ != null) { onQuestFinished_(result); }

        // 全ダイアログを非表示
        TopDialogManager.Instance.HideAllDialog();
    }

    /// <summary>地図クエスト終了</summary>
    public void QuestFinish(QuestResultData.FinishReason reason) {
        // Later calls are ignored while the Finish routine runs, so the first reason wins.
        if (CoroutineProxy.IsRunning(Proxy.RoutineType.Finish)) {
            return;
        }

        // Only a retire in a connected multiplayer session is sent to other players.
        if (reason == QuestResultData.FinishReason.Retire && IsMultiConnect) {
            MultiController.SendRetire();
        }

        var result = new QuestResultData(reason,GameData);
        // Finish starts before Start is stopped, so Execute's description dialog condition already
        // sees Finish running. When called from inside Execute, this stops that routine itself.
        CoroutineProxy.StartAnyway(Proxy.RoutineType.Finish, OnQuestFinished(result));

        if (CoroutineProxy.IsRunning(Proxy.RoutineType.Start)) {
            CoroutineProxy.Stop(Proxy.RoutineType.Start);
        }
    }

    /// <summary>
    /// マップ最小スケールの追加(1 / (1 + x%))
    /// </summary>
    /// <returns>追加スケール</returns>
    public static float CalcAdditionalMapMinScale() {
        // Adds up effectiveValue_ over every matching grace whose effect is ExpandMapScaling.
        // Example: a total of 25 gives a scale of 1 / 1.25 = 0.8, and a total of 0 gives 1, before
        // conversion to a zoom value.
        var totalP = GraceMatchingBundle.DataList
            .Where(x => x.IsMatching && x.MasterData.effectiveEnum_ == GraceEffect.ExpandMapScaling) // 「マップ最大化」
            .Sum(x => x.MasterData.effectiveValue_);

        return LanbevoUtil.CalcScale2Zoom(1 / (1 + totalP * 0.01f));
    }

    /// <summary>
    /// クエスト失敗時にＵＩ上でフレンド申請する
    /// </summary>
    IEnumerator ApplyFriend(HelperData helper, QuestCharacterData characterData) {
        // Skipped when the helper or character is null, when this side already follows the helper,
        // or when the helper is marked specific.
        if (helper != null && characterData != null) {
            var helperData = new MenuHelperData(helper.UniqueId, helper.NickName,
                helper.IsFollowing, helper.IsFollowed, new MenuCharacterData(characterData.CharaData), helper.IsSpecific);
            if (!helperData.IsFollowFromMyself && !helperData.IsSpecific) // 自分にフレンド申請した場合とイベントフレンドの場合は出さない
            {
                // TopCanvasを親にしたダイアログ表示
                var trans = SingletonBehaviour<DontDestroyObjects>.Instance.transform.Find("TopCanvas");
                var resultFriend = new MenuResultFriend(trans, helperData);
                resultFriend.SetActive(true);

                // A holder object parented under this MapBody has the dialog's root registered
                // with it.
                var desObj = new GameObject("DestroyBeholder");
                desObj.transform.SetParent(transform);

                var destroyBeholder = desObj.AddComponent<MenuDestroyBeholder>();
                destroyBeholder.RegisterObject(resultFriend.RootObject);

                // 選択してもらう
                yield return new UnityEngine.WaitUntil(() => resultFriend.IsSelect != MenuResultFriend.Select.None);
                resultFriend.SetActive(false);

                if (resultFriend.IsSelect == MenuResultFriend.Select.Yes) {
                    yield return resultFriend.ApplyCoroutine();
                }

                resultFriend.ClearSelect();
            }
        }
    }

    /// <summary>クエスト結果</summary>
    System.Action<QuestResultData> onQuestFinished_;

    /// <summary>
    /// Supplies equality and hashing for RoutineType slot keys. The hash is the enum's integer
    /// value: Start 0, Finish 1, Relocate 2.
    /// </summary>
    private class Proxy : MonoBehaviourCoroutineProxy<Proxy.RoutineType> {
        public enum RoutineType {
            /// <summary>起動</summary>
            Start,
            /// <summary>終了</summary>
            Finish,
            /// <summary>地図再取得</summary>
            Relocate,
        }

        public override bool Equals(RoutineType x, RoutineType y) {
            return x == y;
        }

        public override int GetHashCode(RoutineType obj) {
            return (int)obj;
        }
    }
}
