/*
 * Base class for map renderers. Subclasses supply tile loading, coordinate conversion and camera
 * application. This class keeps two camera states, applies pending camera changes at the end of
 * each frame, and coordinates map loading with the candidate point search. Public setters write
 * only to updateCamera_. EndOfFrameUpdate passes it to ApplyUpdateCamera and then to
 * currentCamera_ when its zoom passes the check, so getters can lag setters by a frame. Load,
 * reload and texture capture run through StartLoadCoroutine, which makes IsReady false while they
 * run.
 */
using System.Linq;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// ゲームマップにカメラが映す画像の描画処理を抽象化
/// </summary>
public abstract class MapFieldImpl : MonoBehaviour
{
    /// <summary>
    /// Coroutine host keyed by CoroutineType. Equals and GetHashCode let the base class compare and
    /// hash the enum keys.
    /// </summary>
    class Proxy: MonoBehaviourCoroutineProxy<Proxy.CoroutineType>
    {
        public override bool Equals(Proxy.CoroutineType x, Proxy.CoroutineType y)
        {
            return x == y;
        }

        public override int GetHashCode(Proxy.CoroutineType obj)
        {
            // Casting to int gives each enum value its own hash.
            return (int)obj;
        }

        public enum CoroutineType
        {
            EndOfFrame,
        }
    }


    protected const string macroName_ = "TL_DEBUG_";
    protected const int cpInverMeterOnServer_ = 20;

    /// <summary>
    /// One cached WaitForEndOfFrame is yielded every frame, so no new one is allocated each time.
    /// </summary>
    protected readonly WaitForEndOfFrame waitForEndOfFrameCoroutine_ = new WaitForEndOfFrame();
    Proxy proxy_;

    /// <summary>
    /// currentCamera_ is what getters report; updateCamera_ collects pending changes until Apply.
    /// </summary>
    LanbevoCameraPosition currentCamera_, updateCamera_;

    protected static MapParameterMasterData Param
    {
        get
        {
            return MapBody.Parameter;
        }
    }

    abstract protected bool IsReadyImpl { get; }
    abstract protected Vector2 StartWorldPosImpl { get; }

    abstract public Vector2 Location2Unit(Location location);
    abstract public Location Unit2Location(Vector2 pos);

    abstract protected IEnumerator LoadMapImpl(PlayableRegion region);
    abstract protected IEnumerator GetCandidateFromPictureImpl(PlayableRegion region, Ref<CandidatePointDataSet> getLocations);

    abstract public IEnumerator UnloadMap();
    abstract public void DestroyMap();
    abstract protected IEnumerator ScrapTextureImpl(PlayableRegion region, Point<int> splitNum, System.Action<Texture2D> onFinished);

    abstract public MapFieldOperator GetOperator();

    abstract protected IEnumerator WaitForSetCameraPosition(LanbevoCameraPosition cameraPos);
    abstract protected void ApplyUpdateCamera(LanbevoCameraPosition updateCamera);

    abstract protected float Meter2WorldUnitCoef { get; }

    bool UnderLoading { get; set; }

    protected LanbevoCameraPosition CurrentCamera
    {
        get { return currentCamera_; }
    }

    public bool IsReady
    {
        // UnderLoading makes IsReady false during any StartLoadCoroutine run, even when the
        // subclass itself is ready.
        get { return !UnderLoading && Param != null && IsReadyImpl; }
    }

    public float NormalizedMapZoom
    {
        get
        {
            if (CheckIsReadyWithLog())
            {
                // Real zoom is converted to the 0..1 range and clamped, so a zoom outside the
                // parameter range reports 0 or 1.
                return Mathf.Clamp(Param.RealZoom2NormalizedZoom((float)currentCamera_.zoom_), 0, 1f);
            }

            return 0f;
        }
        set
        {
            if (CheckIsReadyWithLog())
            {
                // Input is clamped to 0..1 before conversion, and the change stays pending until
                // Apply.
                updateCamera_.zoom_ = Param.NormalizedZoom2RealZoom(Mathf.Clamp(value, 0, 1f));
            }
        }
    }

    public Location CenterLocation
    {
        get
        {
            // Before the map is ready this reports MapField's last GPS location instead of the
            // camera target.
            return (IsReady) ? currentCamera_.TargetLocation : MapField.GetLastLocation();
        }
        set
        {
            if (IsReady)
            {
                updateCamera_.SetLocation(value);
            }
        }
    }

    public float MapScale
    {
        get
        {
            if (IsReady)
            {
                // Scale is derived from the current zoom relative to Param.BaseZoom.
                return LanbevoUtil.CalcZoom2Scale(Param.BaseZoom, (float)currentCamera_.zoom_);
            }
            WarningLog("MapScale");
            return 1f;
        }
    }

    public float Bearing
    {
        get { return IsReady ? currentCamera_.bearing_ : 0f; }
        set { if (IsReady) { updateCamera_.bearing_ = value; } }
    }

    public Vector2 StartWorldPos
    {
        get
        {
            return StartWorldPosImpl;
        }
    }

    public IEnumerator LoadMap(PlayableRegion region, Ref<CandidatePointDataSet> refCandidates)
    {
        // Both cameras start at the region centre and initial zoom, so Apply has no stale pending
        // change.
        currentCamera_.Init(region.Center, region.InitZoom);
        updateCamera_.Init(region.Center, region.InitZoom);

        yield return StartLoadCoroutine(() => LoadAndSearch(region, refCandidates));
    }

    IEnumerator LoadAndSearch(PlayableRegion region, Ref<CandidatePointDataSet> refCandidates)
    {
        // A null ref means no candidates are wanted, so the search counts as done. Otherwise the
        // search runs alongside the map load.
        var searched = refCandidates == null;
        IEnumerator candidateCotourine = null;

        if (!searched)
        {
            candidateCotourine = FindCandidatePoints(region, refCandidates);
            this.StartCoroutine(candidateCotourine, () => searched = true);
        }

        yield return LoadMapImpl(region);

        // If the map failed to load, the search is stopped. Its picture fallback waits for
        // IsReadyImpl, so without this the final wait could hang.
        if (!IsReadyImpl && !searched)
        {
            StopCoroutine(candidateCotourine);
            searched = true;
        }

        yield return new WaitUntil(() => searched);
    }

    public IEnumerator ReloadMap(PlayableRegion region, Ref<CandidatePointDataSet> refCandidates)
    {
        // When a map is already ready, only the cameras are reset and candidates are refetched;
        // otherwise a full load runs.
        if (IsReady)
        {
            yield return StartLoadCoroutine(() =>
            {
                currentCamera_.Init(region.Center, region.InitZoom);
                updateCamera_.Init(region.Center, region.InitZoom);

                return FindCandidatePoints(region, refCandidates);
            });
        }
        else
        {
            yield return StartCoroutine(LoadMap(region, refCandidates));
        }
    }

    IEnumerator FindCandidatePoints(PlayableRegion region, Ref<CandidatePointDataSet> getLocations)
    {
        if (getLocations == null) yield break;
        yield return GetCandidateFromServer(region, getLocations);
    }

    IEnumerator GetCandidateFromServer(PlayableRegion region, Ref<CandidatePointDataSet> getLocations)
    {
        // The request lists the ids of the big blocks covering the region, cast to int.
        Web.RequestQuestCandidatePoints request = new Web.RequestQuestCandidatePoints
        {
            big_block_ids = BigBlockEx.BigBlockRange(region).Select(id => (int)id).ToArray()
        };

        QuestWebOperator<Web.ResponseQuestCandidatePoints> webOperator = new QuestWebOperator<Web.ResponseQuestCandidatePoints>(request);
        yield return webOperator;

        // A null Success counts as failure and triggers the picture-based fallback.
        if (webOperator.Success != null)
        {
            getLocations.Set(webOperator.Success.ToDataSet(region));
        }
        else
        {
            yield return GetCandidateFromPicture(region, getLocations);
        }
    }

    IEnumerator GetCandidateFromPicture(PlayableRegion region, Ref<CandidatePointDataSet> getLocations)
    {
        yield return new WaitUntil(() => IsReadyImpl);
        yield return GetCandidateFromPictureImpl(region, getLocations);
    }

    public IEnumerator ScrapTexture(PlayableRegion region, Point<int> splitNum, System.Action<Texture2D> onFinished)
    {
        yield return StartLoadCoroutine(() => ScrapTextureImpl(region, splitNum, onFinished));
    }

    IEnumerator StartLoadCoroutine(System.Func<IEnumerator> coroutine)
    {
        // UnderLoading is cleared only when the wrapped coroutine runs to its end.
        UnderLoading = true;

        yield return coroutine();

        UnderLoading = false;
    }

    protected virtual void Start()
    {
        // The end-of-frame loop is hosted on a separate proxy component under the EndOfFrame key.
        proxy_ = gameObject.AddComponent<Proxy>();
        proxy_.StartAnyway(Proxy.CoroutineType.EndOfFrame, EndOfFrameUpdate());
    }

    void OnDestroy()
    {
        // Destroying the component also tears down the map through the subclass.
        DestroyMap();
    }

    IEnumerator EndOfFrameUpdate()
    {
        while (true)
        {
            yield return waitForEndOfFrameCoroutine_;

            if (IsReady)
            {
                Apply();
            }
        }
    }

    void Apply()
    {
        // Pending changes are applied to the view first and only then become the current camera.
        if (CheckCameraPosition(updateCamera_))
        {
            ApplyUpdateCamera(updateCamera_);
            currentCamera_ = updateCamera_;
        }
    }

    bool CheckCameraPosition(LanbevoCameraPosition cam)
    {
        bool ret = true;

        // Zoomの制限
        if (cam.zoom_ < 5)
        {
            ret = false;
        }

        return ret;
    }

    bool CheckIsReadyWithLog()
    {
        var readyFlag = IsReady;
        return readyFlag;
    }

    void WarningLog(string tag)
    {
    }

    public static Location[] GetRandomCandidatePoints(PlayableRegion region)
    {
        // Produces 5000 locations between region.Min and region.Max, each drawn by
        // RandomUtility.ThreadSafeRandomLocation.
        return Enumerable.Range(0, 5000).Select(_ =>
        {
            return RandomUtility.ThreadSafeRandomLocation(region.Min, region.Max);
        })
        .ToArray();
    }

    /// <summary>
    /// Calls are compiled only when TL_DEBUG_ is defined. Every ordered pair is compared, so n
    /// locations cost n squared checks.
    /// </summary>
    [Conditional("TL_DEBUG_")]
    public static void LOCATION_INTERVAL_CHECK(System.Collections.Generic.IEnumerable<Location> candidateLocations, float intervalMeter, bool useManhattanDistance=false)
    {
        // Comparing squared lengths avoids a square root per pair.
        float sqrInterval = intervalMeter * intervalMeter;
        foreach(var loc1 in candidateLocations)
        {
            foreach(var loc2 in candidateLocations)
            {
                if (loc1 == loc2) continue;
                var dis = loc1.DistanceToLocation(loc2);
                if (useManhattanDistance)
                {
                    if (Mathf.Abs(dis.x) < intervalMeter && Mathf.Abs(dis.y) < intervalMeter)
                    {
                    }
                }
                else
                {
                    if (dis.sqrMagnitude < sqrInterval)
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// ゲーム世界内での距離をUnityWorld世界での距離に変換する
    /// </summary>
    public float WorldUnit2Meter(float worldUnit)
    {
        // Inverse of Meter2WorldUnit. With a coefficient of 0.5, 10 units give 20 m.
        return worldUnit / Meter2WorldUnitCoef;
    }

    /// <summary>
    /// UnityWorld世界での距離をゲーム世界内での距離に変換する
    /// </summary>
    public float Meter2WorldUnit(float meter)
    {
        return meter * Meter2WorldUnitCoef;
    }

    public static MapFieldImpl AddMapFieldComponent(Transform parent)
    {
        // Always creates the mobile implementation, whatever the platform.
        return MapFieldImplMobile.AddMobileComponent(parent);
    }
}
