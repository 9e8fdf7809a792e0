/*
 * Keeps the map's action points on a grid laid over the playable region and drives their icons,
 * effects and relocation. A data holder (Refer) is built first by CalcActionPointInfo,
 * SearchActionPointInfo, RestoreActionPointInfo or SetHostActionPointInfo. CreateInstance then
 * builds the grid and registers every placed point. A restartable coroutine waits for both to
 * exist, then toggles points entering or leaving radar range and updates the on-screen ones.
 * Finishing an action hides finished points, may spawn a follow-up point and may swap distant
 * points closer; the result is saved locally in single play. In multiplayer the host computes
 * dynamic spawns and swaps and sends them, and the receiving side applies them through the
 * Recv/FromHost/ByHost methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using starling;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public partial class ActionPointManager : SingletonBehaviour<ActionPointManager> {

    /// <summary>
    /// Parent for pooled smoke, spark and fog effects. Its local Z scale is kept equal to the map's
    /// X scale by the subscription in Start.
    /// </summary>
    [SerializeField]
    private Transform effectHolder_;

    /// <summary>
    /// Parameter asset, loaded in OnAwake. Param reads the loaded instance, so reading it before
    /// OnAwake has run depends on CachedObject's own behaviour.
    /// </summary>
    private CachedObject<MapActionPointParameter> param_ = new CachedObject<MapActionPointParameter>("MapActionPointParameter", ResourceLoader.DataFolder.MapParameter);
    public MapActionPointParameter Param { get { return param_.I; } }

    /// <summary>
    /// True only when the singleton exists, CreateInstance has built the grid and a data holder has
    /// been set. Most mutating methods return early while this is false.
    /// </summary>
    public static bool Initialized
    {
        get
        {
            return
                SingletonBehaviour<ActionPointManager>.IsValid &&
                SingletonBehaviour<ActionPointManager>.Instance.ApGridRegion != null &&
                SingletonBehaviour<ActionPointManager>.Instance.Refer != null;
        }
    }

    /// <summary>
    /// Per-cell point lists of the grid, indexed [x, y]. Null until CreateTable has run.
    /// </summary>
    private List<MapActionPoint>[,] ActionPointTable
    {
        get{ return (ApGridRegion == null) ? null : ApGridRegion.Table; }
    }

    private ActionPointDataHolder Refer{ get; set; }
    public DynamicCandidateSearch DynamicCpSearcher
    {
        get { return Refer.DynamicCpSearcher; }
    }
    /// <summary>
    /// Replaced with a fresh grid on every CreateTable. DestroyTable only drops the reference.
    /// </summary>
    public GridRegion<MapActionPoint> ApGridRegion{ get; private set; }

    /// <summary>
    /// Written by SearchActionPointInfo, RestoreActionPointInfo, ReCalcActionPointInfo and
    /// SetHostActionPointInfo.
    /// </summary>
    public SearchResult LastSearchResult{ get; private set; }
    /// <summary>
    /// Radar radius converted to local units and then squared, so InRangeLader can compare squared
    /// distances without a square root. For example, a radius of 3 local units is stored as 9.
    /// </summary>
    public float SqrLaderLocalUnitLength{ get; private set; }

    public enum SearchResult
    {
        None,   // 未検索
        Create, // 新規作成
        Restore,// 保存情報から復元
        Replaced,// 保存情報から復元した結果、再計算してからPickupを行い変更
        Failed, // 生成失敗
    }

    private readonly CachedGameObject missionHighlightIconPrefab_ = new CachedGameObject("UI/Map/ActionPoint/IconDestination");

    /// <summary>
    /// Both cache getters dereference Refer, so they need a data holder to have been set first.
    /// </summary>
    public MapActionVariableTableCacheData CreateVariableCache()
    {
        return Refer.GetVariableCache();
    }

    public MapActionPointTableCacheData CreateApDataCache()
    {
        return Refer.GetApDataCache();
    }

    /// <summary>
    /// Child transforms are looked up by name under this object through the finder's cache. The
    /// three are the parents for static icons, dynamic icons and mission highlights.
    /// </summary>
    private CachedComponentFinder<Transform> cachedIconStaticTransform_ = new CachedComponentFinder<Transform>("IconStatic");
    private Transform IconStaticTransform
    {
        get{ return cachedIconStaticTransform_.GetComponent(transform); }
    }

    private CachedComponentFinder<Transform> cachedIconDynamicTransform_ = new CachedComponentFinder<Transform>("IconDynamic");
    private Transform IconDynamicTransform
    {
        get{ return cachedIconDynamicTransform_.GetComponent(transform); }
    }

    private CachedComponentFinder<Transform> cachedIconHighlightTransform_ = new CachedComponentFinder<Transform>("IconHighlight");
    private Transform IconHighlightTransform
    {
        get{ return cachedIconHighlightTransform_.GetComponent(transform); }
    }

    /// <summary>
    /// Initialized in SetUp, advanced once per update pass and rotated together with the map.
    /// </summary>
    private MultiActionPointIcons multiIcons_ = new MultiActionPointIcons();

    public static bool ActionPointUpdatable
    {
        get { return MapBody.MapFieldUpdatable && Initialized; }
    }
    #region MonoBehaviour
    /// <summary>
    /// Loads the parameter asset so that Param is usable from Start onward.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        param_.Load();
    }

    private void Start()
    {
        // Restore actions pass this filter even while the field is not updatable. Every other
        // finished action needs ActionPointUpdatable to be true.
        SingletonBehaviour<MapActionExecuter>.Instance.OnActionFinishedAsObservable()
            .Where(m => ActionPointUpdatable || m.IsRestoreAction)
            .Subscribe(action =>
            {
                //上限まで行かない場合もあるので、再生成できるよう、常に更新する
                CheckApFinished(action.ApUniqId);
            })
            .AddTo(gameObject);

        // Each enable restarts the update coroutine from a clean state.
        this.OnEnableAsObservable()
            .Subscribe(_ => UpdateRestart());

        // Polls the game data every frame until it first becomes non-null. FirstOrDefault then
        // completes the stream, so the mission subscription is made only once.
        this.UpdateAsObservable()
            .Select(_ => MapBody.GetGameData())
            .Where(game => game != null)
            .FirstOrDefault()
            .Subscribe(game =>
            {
                game.OnMissionAchievedAsObservable()
                    .Subscribe(_ => CheckReplace())
                    .AddTo(gameObject);
            })
            .AddTo(gameObject);

        //回転指示終了後に回転処理
        SingletonBehaviour<MapField>.Instance.OnChangeBearingObservable()
            .Subscribe(rotate => OnRotateMap(-rotate));

        //拡縮に同期して、エフェクトの拡縮を行う
        GetComponentInParent<MapFieldSynchronizer>().OnAfterSyncedAsObservable().Where(_ => effectHolder_ != null)
            .Subscribe(s =>
            {
                effectHolder_.SetLocalScaleZ(s.LocalScale.x);    // x, yは同じ値なので
            });
    }
    #endregion
    
    #region 更新コルーチン
    /// <summary>
    /// Stops any running loop before starting a new one, so at most one LoopForUpdate started here
    /// is alive at a time. The grid's last screen rect is cleared before the restart.
    /// </summary>
    private void UpdateRestart(bool firstStart = false)
    {
        if (ApGridRegion != null)
        {
            ApGridRegion.ClearLastScreenRect();
        }
        if (updateLoop_ != null)
        {
            StopCoroutine(updateLoop_);
        }
        updateLoop_ = LoopForUpdate(firstStart);
        StartCoroutine(updateLoop_);
    }

    private IEnumerator updateLoop_;
    /// <summary>
    /// Each iteration first waits until Initialized is true. It then runs one update pass if
    /// updating is allowed, or if this is the first pass after CreateInstance; otherwise it idles
    /// for a frame. firstStart is forced back to false after the first iteration.
    /// </summary>
    private IEnumerator LoopForUpdate(bool firstStart)
    {
        var waitForInitialize = new WaitUntil(() => ActionPointManager.Initialized);
        while (true)
        {
            yield return waitForInitialize;
            if (firstStart || ActionPointUpdatable)
            {
                yield return UpdateLoop();
            }
            else
            {
                yield return null;
            }
            firstStart = false;
        }
    }

    /// <summary>
    /// CheckActive may take several frames because icon creation is throttled. The screen update
    /// and the multi-icon update run only after it has finished.
    /// </summary>
    private IEnumerator UpdateLoop()
    {
        yield return CheckActive();
        UpdateScreenAp();
        multiIcons_.Update();
    }
    #endregion

    public void SetUp()
    {
        multiIcons_.Initialize( this, transform.parent);
    }

    #region 生成・破棄など
    /// <summary>
    /// Cells are square, with each side equal to the radar radius in metres.
    /// </summary>
    private void CreateTable(PlayableRegion region)
    {
        DestroyTable();
        ApGridRegion = new GridRegion<MapActionPoint>(region, Vector2.one * MapBody.Parameter.RaderRadius, transform);
        SqrLaderLocalUnitLength = Mathf.Pow(ApGridRegion.Meter2LocalUnit(MapBody.Parameter.RaderRadius), 2);
    }

    private void DestroyTable()
    {
        ApGridRegion = null;
    }

    /// <summary>
    /// The cell is derived from InitLocalPoint, and RemoveAp derives it the same way. A point's
    /// local position must therefore not change while it is registered; ReplaceAp removes the point
    /// before moving it.
    /// </summary>
    private void RegisterAp(MapActionPoint ap)
    {
        Point<int> index = ApGridRegion.GetIndexOf(ap.InitLocalPoint);
        ApGridRegion.Add(index, ap);
    }

    /// <summary>
    /// Static and dynamic icons get separate Z bands, [-1, -0.5] and [-0.5, 0], which meet only at
    /// -0.5, so the two kinds do not interleave in depth.
    /// </summary>
    private void RegisterAp(MapActionPoint ap, Location location)
    {
        // 配置
        float zMin = ap.ActionData.IsIconStatic() ? -1.0f : -0.5f;
        float zMax = ap.ActionData.IsIconStatic() ?  -0.5f : 0.0f;

        Vector3 pos = GetLocalPos3D(Location2LocalPosition( location), zMin, zMax);
        ap.SetLocation(location, pos);
        // 登録
        RegisterAp(ap);
    }

    private Vector2 Location2LocalPosition(Location location)
    {
        return transform.InverseTransformPoint(SingletonBehaviour<MapField>.Instance.Location2Unit(location));
    }

    /// <summary>
    /// Does nothing when the manager is not initialized or the point's cell has no list.
    /// </summary>
    private void RemoveAp(MapActionPoint ap)
    {
        if (!ActionPointManager.Initialized)
        {
            return;
        }
        Point<int> index = ApGridRegion.GetIndexOf( ap.InitLocalPoint);
        if( ActionPointTable[index.x_, index.y_] != null){
            bool tabled = ActionPointTable[index.x_, index.y_].Remove(ap);
        }
    }

    /// <summary>
    /// The order matters. The point is removed from its old cell while InitLocalPoint is still the
    /// old position, the holder's record is updated, and then RegisterAp sets the new location and
    /// files the point under its new cell.
    /// </summary>
    private void ReplaceAp(MapActionPoint ap, Location newlocation)
    {
        if (ap == null)
        {
            return;
        }

        if (!ActionPointManager.Initialized)
        {
            return;
        }
        RemoveAp(ap);
        Refer.Replace(ap.UniqueID, newlocation);
        RegisterAp(ap, newlocation);
    }


    /// <summary> テーブルの並びは既に完了済みである事を前提とする </summary>
    private bool SwapLocation(MapActionPoint a, MapActionPoint b)
    {
        if (a == null || b == null)
        {
            return false;
        }
        if (a == b)
        {
            return false;
        }

        Location applog = a.InitLocation;
        ReplaceAp(a, b.InitLocation);
        ReplaceAp(b, applog);
        return true;
    }

    /// <summary>指定セルに存在する表示対象AP一覧を取得</summary>
    private IEnumerable<MapActionPoint> GetApAtCell(Point<int> index)
    {
        return ApGridRegion.GetElementsAtCell(index);
    }

    /// <summary>指定矩形の範囲に存在する表示対象AP一覧を取得</summary>
    private IEnumerable<MapActionPoint> GetApAtRect(RectInt rect)
    {
        return ApGridRegion.GetElementsAtRect(rect);
    }

    /// <summary>
    /// Counts only icons that this call newly created. After Param.InstantiatableIconNumInFrame of
    /// them it yields a frame. For example, with a limit of 5 and 12 new icons it yields after the
    /// 5th and the 10th, spreading the work over three frames.
    /// </summary>
    private IEnumerator SetActive(RectInt rect, bool enable)
    {
        int instantiateCounter = 0;
        foreach (MapActionPoint ap in GetApAtRect(rect))
        {
            bool isCreateIcon = ap.HasIcon;
            ap.SetActive(enable);

            if (!isCreateIcon && ap.HasIcon)
            {
                instantiateCounter++;
                if (instantiateCounter >= Param.InstantiatableIconNumInFrame)
                {
                    instantiateCounter = 0;
                    yield return null;

                }
            }
        }
    }
    #endregion

    #region Z設定
    /// <summary>
    /// Depth follows the point's vertical position within the region. For example, with yMin 0,
    /// yMax 100 and y 25, a static icon gets z = Lerp(-1, -0.5, 0.25) = -0.875.
    /// </summary>
    private Vector3 GetLocalPos3D(Vector2 localPos, float zMin, float zMax)
    {
        float z = Mathf.Lerp(zMin, zMax, MathfEx.NormalizedClamp(localPos.y, ApGridRegion.RegionLocalRect.yMin, ApGridRegion.RegionLocalRect.yMax));
        return new Vector3(localPos.x, localPos.y, z);
    }
    #endregion

    /// <summary>
    /// The local 'transform' shadows the component's own and selects the icon parent. Icon
    /// visibility is tied to ActionPointUpdatable through the predicate passed to Initialize.
    /// </summary>
    public ActionPointIcon CreateIcon(MapActionPoint actionPoint)
    {
        MapAction mapAction = actionPoint.ActionData;
        Sprite iconSp;
        GameObject iconPrefab = mapAction.GetIconPrefab(out iconSp);
        Transform transform = mapAction.IsIconStatic() ? IconStaticTransform : IconDynamicTransform;

        GameObject go = Instantiate(iconPrefab, transform, false);
        go.transform.localPosition = actionPoint.InitLocalPoint;

        ActionPointIcon icon = go.GetOrAddComponent<ActionPointIcon>();
        icon.Initialize(actionPoint, iconSp, e => ActionPointUpdatable);
        return icon;
    }

    /// <summary>
    /// Uses the GPS marker's position in this object's local space, measured against the squared
    /// radar length set in CreateTable.
    /// </summary>
    public bool InRangeLader(Vector2 localPosition)
    {
        Vector2 myLocalPos = transform.InverseTransformPoint(GpsPoint.Instance.transform.position);
        return (myLocalPos - localPosition).sqrMagnitude < SqrLaderLocalUnitLength;
    }

    #region 公開メソッド
    // 初回生成
    public void CreateInstance(PlayableRegion region)
    {
        if(Refer != null){
            DestroyChildren();
            CreateTable(region);

            foreach (MapActionPoint ap in Refer.CreatePlacedMapActionPoints())
            {
                // 配置
                RegisterAp(ap, ap.InitLocation);    // 初回は範囲外でもテーブルに登録するため、RectInfoを生成してから保存する
            }
            InitMissionHighlight();
        }

        UpdateRestart(firstStart: true);
    }

    public void DestroyChildren()
    {
        if(Refer != null){
            IconStaticTransform.DestroyChildren();
            IconDynamicTransform.DestroyChildren();
            IconHighlightTransform.DestroyChildren();
        }
    }

    /// <summary>
    /// Returns false and leaves Refer unchanged when the pickup yields null. On success it replaces
    /// the holder, along with its dynamic candidate searcher.
    /// </summary>
    public bool CalcActionPointInfo(PlayableRegion region, QuestGameData gamedata, CandidatePointDataSet candidates, MapParameterMasterData param, HeatMapData heatMap, ActionPointDataHolder.Param uniqIdParam)
    {
        ActionPointMasterData[] apTable = gamedata.GetActionPointInQuest();
        var option = new ActionPointUtility.PickApOption(gamedata, param);
        List<ActionPointUtility.ApInfo> apInfoList = ActionPointUtility.PickupActionPoints(region, candidates, apTable, option, heatMap);

        if (apInfoList == null)
        {
            return false;
        }
        Refer = new ActionPointDataHolder(apInfoList, new DynamicCandidateSearch(region, candidates), uniqIdParam);
        return true;
    }

    public SearchResult SearchActionPointInfo(PlayableRegion region, QuestGameData gamedata, CandidatePointDataSet candidates, MapParameterMasterData param, HeatMapData heatMap, ActionPointDataHolder.Param uniqIdParam)
    {
        bool succeeded = CalcActionPointInfo(region, gamedata, candidates, param, heatMap, uniqIdParam);
        return LastSearchResult = succeeded ? SearchResult.Create : SearchResult.Failed;
    }

    /// <summary>
    /// Always replaces the holder with one built from the cache. When tooFar is true, positions are
    /// re-picked for the new region and the result is Replaced or Failed; otherwise the cached
    /// positions are kept and the result is Restore.
    /// </summary>
    public SearchResult RestoreActionPointInfo(PlayableRegion region, QuestGameData gamedata, MapLocalCacheData cache, CandidatePointDataSet candidates, MapParameterMasterData param, bool tooFar, HeatMapData heatMap, ActionPointDataHolder.Param uniqIdParam)
    {
        Refer = new ActionPointDataHolder(cache.ActionPoints, gamedata.QuestData.AllActionPoints, new DynamicCandidateSearch(region, candidates), uniqIdParam);
        if (tooFar)    // 座標使いまわし
        {
            return ReCalcActionPointInfo(region, gamedata, candidates, param, heatMap);
        }
        else
        {
            return LastSearchResult = SearchResult.Restore;
        }
    }

    /// <summary>
    /// Points are split into those expected to be placed in the new region and those not expected
    /// to be. Both groups are re-picked, and on success the holder is relocated with the new
    /// uniqueID-to-location table, the unplaced points and the new fixed points.
    /// </summary>
    public SearchResult ReCalcActionPointInfo(PlayableRegion region, QuestGameData gamedata, CandidatePointDataSet candidates, MapParameterMasterData param, HeatMapData heatMap)
    {
        Refer.OnBeforeRelocate(gamedata, region, candidates);

        Dictionary<ActionPointMasterData, List<int>> placedMasterId2UniqIdTable = Refer.GetPlacedMasterId2UniqIdTable();     // 新しい戦場に配置される予定のAPマスターID
        Dictionary<ActionPointMasterData, List<int>> unplacedMasterId2UniqIdTable = Refer.GetUnplacedMasterId2UniqIdTable(); // 新しい戦場に配置されないAPマスターID
        var option = new ActionPointUtility.PickApOption(gamedata, param);
        ActionPointUtility.PickupResultInfo reCalcResult = ActionPointUtility.RePickupActionPoints(region, candidates, option, heatMap, placedMasterId2UniqIdTable, unplacedMasterId2UniqIdTable);

        if (reCalcResult.result_ == ActionPointUtility.PickupResult.Failed)
        {
            return LastSearchResult = SearchResult.Failed;
        }
        else
        {
            Refer.Relocate(reCalcResult.UniqIdLocationTable(), reCalcResult.UnPlacedActionPoints().ToList(), reCalcResult.newFixedActionPoints_);
            return LastSearchResult = SearchResult.Replaced;
        }
    }

    /// <summary>
    /// Builds the holder from the host's data over the map field's current play region. No pickup
    /// is run here.
    /// </summary>
    public void SetHostActionPointInfo(ActionPointCacheData actionPointdata, List<Location> candidates, QuestData questData, ActionPointDataHolder.Param uniqIdParam)
    {
        Refer = new ActionPointDataHolder(actionPointdata, questData.AllActionPoints, new DynamicCandidateSearch(SingletonBehaviour<MapField>.Instance.PlayRegion, candidates), uniqIdParam);
        LastSearchResult = SearchResult.Create;
    }
    #endregion

    #region 更新
    #region AP本体
    /// <summary>
    /// Cached once so that the per-frame ForEachAtRect call reuses the same delegate.
    /// </summary>
    private GridRegion<MapActionPoint>.CallbackEvent apUpdateCallback_;
    /// <summary>
    /// Smoke appears when UpdateInScreen reports true. The finished flag accumulates with OR across
    /// every point visited during this pass.
    /// </summary>
    private void UpdateAp(MapActionPoint ap)
    {
        if (ap.UpdateInScreen())
        {
            SpawnSmoke((Vector2)ap.InitLocalPoint);
        }

        // 収集率100％
        apUpdateExistFinishedApFlg_ |= ap.ActionData.IsFinished;
    }

    private bool apUpdateExistFinishedApFlg_;
    /// <summary>
    /// Only points in the grid's last screen rect are visited. A full finished check follows only
    /// if one of them was finished and updating is allowed.
    /// </summary>
    private void UpdateScreenAp()
    {
        apUpdateExistFinishedApFlg_ = false;
        if (apUpdateCallback_ == null)
            apUpdateCallback_ = UpdateAp;

        ApGridRegion.ForEachAtRect(ApGridRegion.LastScreenRect, apUpdateCallback_);

        if( apUpdateExistFinishedApFlg_ && ActionPointUpdatable) {
            CheckApFinishedForAll(true);
        }
    }
    #endregion

    #region レーダー範囲処理
    /// <summary>範囲外になったアクションポイントを非アクティブ、
    /// 範囲内になったアクションポイントをアクティブにする
    /// </summary>
    private IEnumerator CheckActive()
    {
        RectInt[] falseRect, trueRect;
        if (ApGridRegion.Update(out falseRect, out trueRect)) {
            foreach (RectInt r in falseRect)
            {
                yield return SetActive(r, false);
            }

            foreach (RectInt r in trueRect)
            {
                yield return SetActive(r, true);
            }
        }
    }
    #endregion

    #region スモーク
    private void SpawnSmoke(Vector2 localPos, Action after = null)
    {
        StartCoroutine(SpawnEffect(Param.smokeSpawner_, localPos, after));
    }

    /// <summary>
    /// No effect is spawned, and 'after' is never called, while the map's interior objects are
    /// inactive.
    /// </summary>
    public void SpawnSpark(Vector2 localPos, Action after = null)
    {
        // フィールドが非表示の時はエフェクトを表示しない
        if (SingletonBehaviour<MapBody>.Instance.InteriorObjects.gameObject.activeSelf)
        {
            StartCoroutine(SpawnEffect(Param.sparkSpawner_, localPos, after));
        }
    }

    /// <summary>
    /// Runs on MapActionExecuter, so the fog effect coroutine belongs to that object instead of
    /// this one.
    /// </summary>
    public void SpawnEncountFog(Vector2 localPos, Action after = null)
    {
        SingletonBehaviour<MapActionExecuter>.Instance.ExecuteCoroutine(SpawnEffect(Param.encountFogSpawner_, localPos, after));
    }

    /// <summary>
    /// Waits for the effect's animator or particle duration, then runs 'after' and returns the
    /// object to its spawner's pool.
    /// </summary>
    private IEnumerator SpawnEffect(Spawner spawner, Vector2 localPos, Action after)
    {
        GameObject smoke = spawner.Spawn();
        smoke.transform.SetParent(effectHolder_, false);
        smoke.transform.SetLocalPos2D(localPos);

        Animator anim = smoke.GetComponentInChildren<Animator>();
        var ps = smoke.GetComponentInChildren<ParticleSystem>();

        float time = AutoDestroyEffect.GetAnimatorOrParticleTime(anim, ps, false);
        yield return new WaitForSeconds(time);

        if (after != null)
        {
            after();
        }
        spawner.Recall(smoke);
    }
    #endregion

    /// <summary>アクションターンの成功</summary>
    public void CheckApFinished(int apUniqId = 0)
    {
        OnActionPointFinished(apUniqId, true);
        UpdateRestart();
    }

    /// <summary>
    /// A follow-up point is spawned first, so it is already registered when the full check runs.
    /// The local save comes last.
    /// </summary>
    private void OnActionPointFinished(int apUniqId, bool isMine)
    {
        if (UniqueMasterData.IsValidId(apUniqId))
        {
            ShowNextAp(GetActionPointOrDefault(apUniqId));
        }

        CheckApFinishedForAll(isMine);

        SaveSingleCache();
    }

    /// <summary>
    /// Copied with ToList because HideAp removes points from the grid lists that GetActionPoints
    /// enumerates.
    /// </summary>
    private void CheckApFinishedForAll(bool isMine)
    {
        List<MapActionPoint> hiders = GetActionPoints().Where(a => a.ActionData.IsFinished).ToList();
        foreach(MapActionPoint h in hiders){
            HideAp(h, true);
        }        

        // Only the local player's completions trigger relocation. Completions from other players
        // arrive with isMine false.
        if(isMine)CheckReplace();
        
        // Every point that passes its show condition in an on-screen cell gets smoke. The holder's
        // finish check runs at the end.
        foreach (Point<int> index in ApGridRegion.GridRect.Range())
        {
            bool isInScreen = ApGridRegion.LastScreenRect.Contains(index);
            foreach (MapActionPoint ap in GetApAtCell(index))
            {
                if (!ap.CheckShowCondition())
                {
                    continue;
                }

                if (isInScreen) {
                    SpawnSmoke(ap.InitLocalPoint);
                }
            }
        }

        Refer.CheckFinishAp(MapBody.GetGameData());
    }

    /// <summary>
    /// The variable is solved on the host player's behalf before the shared finish handling, which
    /// skips relocation because isMine is false.
    /// </summary>
    public void SolveMapActionFromMulti(int uniqId){
        MapActionPoint ap = GetActionPointOrDefault(uniqId);
        if (ap != null){
            ap.ActionData.Variable.Solve(false, uniqId);
        }
        OnActionPointFinished(uniqId, false);
    }

    #endregion

    #region 置き換え先の計算
    // 置き換え対象となる一覧を取得
    private Dictionary<int, Pair<float, MapActionPoint>> GetNeedReplaceApList()
    {
        var table = new Dictionary<int, Pair<float, MapActionPoint>>();

        var exclusiveTable = new HashSet<int>();
        Location gps = MapField.GetLastLocation();
        float sqrMinMeter = Mathf.Pow(MapBody.Parameter.ReplaceCheckMeter, 2);
        foreach (MapActionPoint ap in GetActionPoints().Where(ap => ap.NeedReplace()))
        {
            int id = ap.ActionData.MasterData.id_;
            if (exclusiveTable.Contains(id))
            {
                continue;
            }

            float sqrLocal = gps.DistanceToLocation(ap.InitLocation).sqrMagnitude;
            if (sqrLocal < sqrMinMeter)
            {
                exclusiveTable.Add(id);
                continue;
            }

            if (table.ContainsKey(id))
            {
                // Keeps the nearer entry. A later, nearer point overwrites an earlier, farther
                // one.
                if (table[id].First < sqrLocal)
                {
                    continue;
                }
            }
            table[id] = new Pair<float, MapActionPoint>(sqrLocal, ap);
        }

        foreach(int idx in exclusiveTable){
            table.Remove(idx);
        }

        return table;   // 置き換えが必要なAPの中でも最も現在位置に近いものを返す
    }

    // 置き換え単純直線計算アプローチ
    private void CheckReplace()
    {
        Dictionary<int, Pair<float, MapActionPoint>> replaceApTable = GetNeedReplaceApList();
        if (replaceApTable.HasAny())
        {
            var replaceSrcList = replaceApTable.Select(a => new { key = a.Key, sqrMeter = a.Value.First, ap = a.Value.Second }).ToList();
            Location gps = MapField.GetLastLocation();
            float maxRepSqrMeter = replaceSrcList.Max(a => a.sqrMeter);
            float sqrMinMeter = Mathf.Pow(MapBody.Parameter.ReplaceMinMeter, 2);
            float sqrMaxMeter = Mathf.Pow(MapBody.Parameter.ReplaceCheckMeter, 2);
            //置換前のものより遠い場所のを置換する（近くに置き換えるとポップが頻発するため）
            //置き換え対象は中央に近い順
            //置き換え先は、中央に近い順＋距離に応じた重みを追加したものを使用て近い順
            var None_RepTargets = GetActionPoints()
                .Where(a => !replaceApTable.ContainsKey(a.ActionData.MasterData.id_) && !a.Shown)
                .Select(a => new { sqrMeter = gps.DistanceToLocation(a.InitLocation).sqrMagnitude, ap = a })
                .Where(a => a.sqrMeter < maxRepSqrMeter)
                .OrderBy(a => sqrMinMeter <= a.sqrMeter && a.sqrMeter <= sqrMaxMeter ? a.sqrMeter : a.sqrMeter + sqrMaxMeter);

            var addList = new MapSendReplaceActionPointIdList();
            foreach (var to in None_RepTargets)
            {
                if (replaceSrcList.IsNullOrEmpty())
                {
                    break;
                }

                var from = replaceSrcList.FirstOrDefault(a => to.sqrMeter < a.sqrMeter);
                if (from == null)
                {
                    continue;
                }

                SwapLocation(from.ap, to.ap);
                // リストに追加
                addList.idList_.Add(new MapSendReplaceActionPointIds(){sourceUniqueId_ = from.ap.UniqueID, destUniqueId_ = to.ap.UniqueID});
                replaceSrcList.RemoveAll(a=>a.key == from.key);
            }

            // The swaps made here are sent so that other players apply them through RecvReplace.
            if (MapBody.Available && MapBody.IsMultiConnect)
            {
                MapBody.GetMultiController().SendActionPointReplaceIds(addList);
            }
        }
    }
    #endregion

    /// <summary>
    /// Needs a point that has a replacement, has been cleared and hides on completion. The new
    /// point is registered even if it is out of range, its show variable is raised, and the old
    /// point is hidden without a spark.
    /// </summary>
    private void ShowNextAp(MapActionPoint ap)
    {
        if ( ap == null ||
            ! ap.MasterData.HasReplaceAp ||    //置き換えできない
            ! ap.ActionData.IsClear ||         //クリアしていない
            ! ap.MasterData.HideActionCompleteEnable) {//アクションを完了しても置き換えない
            return;
        }

        MapActionPoint newAp = Refer.CreateNextActionPoint( MapBody.GetGameData(), ap.UniqueID);
        if(newAp != null){
            RegisterAp(newAp, newAp.InitLocation);  // 置き換えのタイミングでは範囲外でもテーブルに登録しておく
            SetShowQuestVariable(newAp);
            HideAp(ap, false);
        }
    }

    /// <summary>
    /// あるはずの場所にございません(自プレイヤーから通知があった)
    /// 自分のAP情報をずらす。
    /// 場所交換
    /// </summary>
    public void RecvReplace(MapSendReplaceActionPointIdList list)
    {
        if(list.idList_.HasAny())
        {
            //表示されているアクションポイント一覧
            IEnumerable<MapActionPoint> shownAPs = GetActionPoints();
            foreach(MapSendReplaceActionPointIds replace in list.idList_){
                MapActionPoint to = shownAPs.FirstOrDefault(a=>a.UniqueID == replace.destUniqueId_);
                MapActionPoint from = shownAPs.FirstOrDefault(a=>a.UniqueID == replace.sourceUniqueId_);
                SwapLocation(to, from);
            }
        }
    }

    private void InitMissionHighlight()
    {
        SetShowMissionHighlight(GetActionPoints());
    }

    /// <summary>
    /// Applies highlights for every current mission. No mission is un-highlighted here.
    /// </summary>
    private void SetShowMissionHighlight(IEnumerable<MapActionPoint> targetActionPoints)
    {
        QuestGameData game = MapBody.GetGameData();
        if (game != null)
        {
            List<MissionData> currentMissions = game.Missions.GetCurrentAllMissions().ToList();
            foreach (MissionData currentMission in currentMissions)
            {
                SetShowMissionHighlight(null, currentMission, targetActionPoints);
            }
        }
    }

    // 更新
    public void SetShowMissionHighlight(MissionData hideMission, MissionData showMission, IEnumerable<MapActionPoint> actionPoints = null)
    {
        if (actionPoints == null)
        {
            actionPoints = GetActionPoints();
        }

        // 解除になるクエストがあれば、ハイライトを解除するAPを探す
        if (hideMission != null && hideMission.MasterData.RelationActionPointsView.Length > 0)
        {
            foreach (MapActionPoint ap in actionPoints.Where(ap => hideMission.MasterData.RelationActionPointsView.Any(rapId => ap.MasterData.id_ == rapId)))
            {
                ap.DestroyMissionHighlight();
            }
        }

        if (showMission != null && showMission.MasterData.RelationActionPointsView.Length > 0)
        {
            foreach (MapActionPoint ap in actionPoints.Where(ap => showMission.MasterData.RelationActionPointsView.Any(rapId => ap.MasterData.id_ == rapId)))
            {
                ap.CreateMissionHighlight(missionHighlightIconPrefab_.I, IconHighlightTransform);
            }
        }
    }

    /// <summary>
    /// The quest variable is only ever raised to ShowAmount, never lowered. For example, a value of
    /// 2 with an amount of 5 becomes 5, while a value of 7 stays 7.
    /// </summary>
    private void SetShowQuestVariable( MapActionPoint ap)
    {
        if (ap == null)
        {
            return;
        }
        if (!ap.ActionData.HasShowVariable)
        {
            return;
        }

        QuestGameData game = MapBody.GetGameData();
        if (game == null)
        {
            return;
        }
        int value = game.QuestVariable.GetValueOrDefault(ap.MasterData.ShowVariableId);
        if (value < ap.MasterData.ShowAmount)
        {
            game.QuestVariable.SetValue(ap.MasterData.ShowVariableId, ap.MasterData.ShowAmount, true);
        }
    }

    /// <summary>
    /// The point is removed from the grid, its instance is destroyed, a spark is optionally spawned
    /// at its old spot, and the point is dropped from the holder so it is not saved.
    /// </summary>
    private void HideAp(MapActionPoint ap, bool showEffect = true)
    {
        if (!ActionPointManager.Initialized)
        {
            return;
        }
        if (ap == null)
        {
            return;
        }
        RemoveAp(ap);
        ap.DestroyInstance();

        if (showEffect)
        {
            SpawnSpark(ap.InitLocalPoint);
        }

        // 保存情報からも削除
        Refer.Remove(ap.UniqueID);
    }

    #region リクエスト関連（取得）
    /// <summary>
    /// A lazy iteration over every cell in grid order. It is empty when no grid exists. Callers
    /// that hide points during the iteration should copy it first.
    /// </summary>
    public IEnumerable<MapActionPoint> GetActionPoints()
    {
        if (ApGridRegion == null)
        {
            yield break;
        }

        foreach (Point<int> index in ApGridRegion.GridRect.Range())
        {
            foreach (MapActionPoint ap in GetApAtCell(index))
            {
                yield return ap;
            }
        }
    }

    /// <summary>
    /// A point created here by the holder is not registered on the grid by this method.
    /// </summary>
    public MapActionPoint GetActionPointOrCreate(int uniqId)
    {
        MapActionPoint rp = GetActionPointOrDefault(uniqId);
        if (rp == null)
        {
            rp = Refer.CreateMapActionPoint(uniqId);
        }

        return rp;
    }

    /// <summary>
    /// A linear scan over all cells. It returns null when no registered point has the id.
    /// </summary>
    public MapActionPoint GetActionPointOrDefault(int uniqId)
    {
        return GetActionPoints().FirstOrDefault(a => a.UniqueID == uniqId);
    }

    /// <summary>指定したアクションポイントの所持する変数を取得</summary>
    public MapActionVariable GetLocalVariableOfActionPoint(int apUniqId)
    {
        if (Refer == null)
        {
            return null;
        }
        MapApData apData = Refer.GetApPair(apUniqId);
        if (apData == null)
        {
            return null;
        }
        return Refer.GetVariableOrDefault(apData.VariableId);
    }

    //! アクションポイント回転 エフェクト向き補正用
    private void OnRotateMap(float rotate)
    {
        if (Initialized)
        {
            foreach (MapActionPoint ap in GetApAtRect(ApGridRegion.LastScreenRect))
            {
                ap.SetRotate(rotate);
            }
            multiIcons_.SetRotate(rotate);
        }
    }

    #endregion

    #region 公開メソッド（クエスト）
    /// <summary> 指定したアクションポイントが消失したか否か(指定IDしか取れない場合はtrue) </summary>
    public bool IsActionPointVanished(int uniqId)
    {
        if (Refer == null)
        {
            return false;
        }
        return !Refer.ExistActionPoint(uniqId);
    }

    #region マップアクション発動タイミング関連
    public MapApData GetApData(int uniqueId)
    {
        if (Refer == null)
        {
            return null;
        }
        return Refer.GetApPair(uniqueId);
    }
    #endregion

    #region イベント限定アクションポイント
    /// <summary>
    /// Returns null when the manager is not initialized, the master is missing, or the master is a
    /// fixed point. The searcher returns new locations and points to drop; dropped points are
    /// hidden without a spark, and new points are created, registered and highlighted. The returned
    /// data describes both lists so it can be sent on.
    /// </summary>
    public MapSendDynamicSpawnActionPointData DynamicActionPointSpawnForHost(MapDynamicCandidateSearchOption option)
    {
        if (!Initialized)
        {
            return null;
        }

        ActionPointMasterData master = MapBody.GetGameData().QuestData.GetOrLoadActionPointMasterData(option.apMasterId_);
        if (master == null)
        {
            return null;
        }

        if(master.Attribute == MapActionPointAttribute.FixedPoint)
        {
            // 固定ポイントは生成、消去しない
            return null;
        }

        List<MapActionPoint> removeApList;
        List<Location> newApLocationList = Refer.DynamicCpSearcher.Search(option, GetActionPoints(), out removeApList);
        foreach (MapActionPoint ap in removeApList)
        {
            HideAp(ap, false);
        }
        List<MapActionPoint> newApList = newApLocationList.Select(x => {
            var ap = Refer.CreateNewActionPoint(master, x);
            return ap;
        }).ToList();

        RegisterAndSetMissionForDynamicCreatedAp(newApList);

        return new MapSendDynamicSpawnActionPointData(newApList, removeApList);
    }

    /// <summary>
    /// A connected non-host only sends a request. The host, or a single player, runs the spawn; the
    /// host sends the result, and a single player saves at once.
    /// </summary>
    public void DynamicActionPointSpawn(MapDynamicCandidateSearchOption option)
    {
        if (MapBody.IsMultiConnect && !AlneTec.NormerelNetwork.isHost)
        {
            MapBody.GetMultiController().RequestDynamicActionPointSpawn(option);
        }
        else
        {
            var data = DynamicActionPointSpawnForHost(option);
            if (MapBody.IsMultiConnect)
            { 
                MapBody.GetMultiController().SendDynamicActionPointSpawnResult(data);
            }
            else
            {
                // シングルではすぐに保存する
                SaveSingleCache();
            }
        }
    }

    /// <summary>
    /// Null lists are treated as empty. AddNotNull skips points the holder could not create, so
    /// only real points are registered.
    /// </summary>
    public void DynamicActionPointSpawnFromHostPlayer(MapSendDynamicSpawnActionPointData data)
    {
        foreach (int uniqId in data.removedApUniqIdList_.SelfOrEmpty())
        {
            MapActionPoint ap = GetActionPointOrDefault(uniqId);
            if (ap != null)
            {
                HideAp(ap, false);
            }
        }

        List<MapActionPoint> newApList = new List<MapActionPoint>();
        foreach (MapSendNewActionPointData newApData in data.newApList_.SelfOrEmpty())
        {
            var master = MapBody.GetGameData().QuestData.GetOrLoadActionPointMasterData(newApData.masterDataId_);
            var ap = Refer.CreateNewActionPointFromHostPlayer(master, new Location(newApData.lat_, newApData.lon_), newApData.uniqId_, newApData.variableId_, newApData.hideOutRader_);
            newApList.AddNotNull(ap);
        }

        RegisterAndSetMissionForDynamicCreatedAp(newApList);
    }

    /// <summary>
    /// Registers each point even if it is outside the radar range, then applies the current mission
    /// highlights to these points only.
    /// </summary>
    private void RegisterAndSetMissionForDynamicCreatedAp(List<MapActionPoint> actionPoints)
    {
        foreach (MapActionPoint ap in actionPoints)
        {
            RegisterAp(ap, ap.InitLocation);  // 置き換えのタイミングでは範囲外でもテーブルに登録しておく
        }
        SetShowMissionHighlight(actionPoints);
    }
    #endregion
    #endregion

    #region 公開メソッド(変数）
    public MapActionVariable GetVariableOrDefault(int variableUniqId)
    {
        return Refer.GetVariableOrDefault(variableUniqId);
    }
    #endregion

    #region マルチ情報同期受信側の処理
    /// <summary>指定IDのポイントを削除</summary>
    public void RemoveAp(int apUniqId)
    {
        HideAp(GetActionPointOrDefault(apUniqId), true);
    }

    /// <summary>指定IDの変数に紐づくAP削除</summary>
    public void RemoveApDependOnVariable(int variableUniqId)
    {
        if (!ActionPointManager.Initialized)
        {
            return;
        }

        MapActionVariable variable = GetVariableOrDefault(variableUniqId);
        if (variable == null)
        {
            return;
        }

        foreach (int apUniqId in variable.ActionPointUniqueIDs.ToList())
        {
            RemoveAp(apUniqId);
        }
    }

    /// <summary>
    /// The holder compares its state with the host's cache and reports points to remove and to add.
    /// Removal runs first, then the new points are registered.
    /// </summary>
    public void RestoreByHost(ActionPointCacheData cache)
    {
        if (!ActionPointManager.Initialized)
        {
            return;
        }

        List<MapActionPoint> newApList;
        List<int> removeApIdList;
        Refer.RestoreByHost(cache, MapBody.GetGameData().QuestData, out newApList, out removeApIdList);
        foreach (int apUniqId in removeApIdList)
        {
            RemoveAp(apUniqId);
        }

        RegisterAndSetMissionForDynamicCreatedAp(newApList);
    }
    #endregion

    /// <summary>
    /// Saves only in single play. In multiplayer the state is synchronised instead.
    /// </summary>
    private void SaveSingleCache()
    {
        if (MapBody.IsMultiConnect)
        {
            return;
        }
        SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();
    }

    #region デバック用
    /// <summary>
    /// Calls to this method are removed at compile time unless TL_DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("TL_DEBUG")]
    public void GET_REFER(ref ActionPointDataHolder result)
    {
        result = Refer;
    }
    #endregion
}
