/*
 * Holds the singleton map state for a quest. It waits for GPS, chooses the centre location, builds
 * the PlayableRegion and drives a MapFieldImpl to load the map. Afterwards Update feeds accurate
 * GPS fixes through an ease-out interpolator into the map centre. LoadMap and ReloapMap both run
 * Init first, which clears LastUpdateLocation and PlayRegion, so Available stays false until a fix
 * is stored and the impl reports ready. Static accessors fall back to neutral values while the map
 * is unavailable, and bearing changes are republished as one shared observable.
 */
using System.Collections;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using System;
using UniRx;
using UniRx.Triggers;


/// <summary>
/// マップ生成周りの情報を保持
/// mainで行ってまったくない状況で必要となるケースがあるため、依存を減らすためにこっちに移動
/// </summary>
public class MapField : SingletonBehaviour<MapField>
{
    public MapField()
    {
    }

    InterpLocation interp_;
    IObservable<float> onChangeBearingObservable_;

    MapFieldImpl fieldImpl_;

    /// <summary>
    /// MapField が利用可能な状態であるか
    /// </summary>
    static public bool Available
    {
        // All five conditions are required. Update runs its work only once Available is true, so
        // on a fresh load the first LastUpdateLocation can come only from Init after a successful
        // GPS start.
        get { return IsValid && Instance.PlayRegion != null && Instance.fieldImpl_ != null && Instance.fieldImpl_.IsReady && Instance.LastUpdateLocation.HasValue; }
    }

    static public float Bearing
    {
        get { return Available ? Instance.fieldImpl_.Bearing : 0f; }
        // Writes made while the map is unavailable are dropped, not queued.
        set { if (Available) { Instance.fieldImpl_.Bearing = value; } }
    }

    static public float NormalizedZoom
    {
        get { return Available ? Instance.fieldImpl_.NormalizedMapZoom : 0f; }
        set { if (Available) { Instance.fieldImpl_.NormalizedMapZoom = value; } }
    }

    static public float GetScaleOrDefault()
    {
        // 1 is the neutral scale, so callers that multiply by it see no change before the map is
        // ready.
        return Available ? (Instance.fieldImpl_.MapScale) : (1f);
    }

    static public Vector2 GetStartPosOrDefault()
    {
        return Available ? Instance.QuestStartPos : Vector2.zero;
    }

    static public LocationServiceStatus GetLastLocation(out Location res)
    {
        // Before the singleton exists, the raw device location and its status are returned
        // directly.
        if (!IsValid)
        {
            return Geometry.LastRawLocation(out res);
        }
        return Instance.LastLocationImpl(out res);
    }

    static public Location GetLastLocation()
    {
        // The status is discarded. When no fix exists, res holds whatever Geometry.LastRawLocation
        // wrote.
        Location res;
        GetLastLocation(out res);
        return res;
    }

    static public MapFieldOperator GetMapOperator()
    {
        // Checks only IsValid, not Available, so an operator can be returned before the map is
        // ready.
        return IsValid ? Instance.fieldImpl_.GetOperator() : null;
    }


    public PlayableRegion PlayRegion { get; private set; }

    /// <summary>
    /// IOS用: クエストのスタート地点
    /// </summary>
    public Vector2 QuestStartPos
    {
        get
        {
            return (fieldImpl_ == null) ? Vector2.zero : fieldImpl_.StartWorldPos;
        }
    }

    public bool HasLocation
    {
        get
        {
            return LastUpdateLocation != null;
        }
    }

    public Texture2D MiniMap { get; private set; }

    Location? LastUpdateLocation { get; set; }

    LocationServiceStatus LastLocationImpl(out Location res)
    {
        if (!HasLocation)
        {
            return Geometry.LastRawLocation(out res);
        }

        // Returns the stored fix together with the current service status, which may differ from
        // the status at the time the fix was taken.
        var l = LastUpdateLocation.Value;
        res = l;
        return (Geometry.Status);
    }

    /// <summary>
    /// ユニット空間でのプレイ可能領域を parent の localspace で表現したRectを作成
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public Rect GetLocalUnitRegion(PlayableRegion region, Transform parent)
    {
        // Both corners are converted to map units and then into the parent's local space. They are
        // then re-sorted per axis because LeftUp need not map to the smaller local values. For
        // example, local corners (10,-4) and (2,6) give lt (2,-4), rb (10,6) and size (8,10).
        var min = parent.InverseTransformPoint(Location2Unit(region.LeftUp));
        var max = parent.InverseTransformPoint(Location2Unit(region.RightDown));
        var lt = MathfEx.Min((Vector2)min, (Vector2)max);
        var rb = MathfEx.Max((Vector2)min, (Vector2)max);

        return new Rect(lt, rb - lt);
    }


    /// <summary> 
    /// local unit to meter
    /// </summary>
    public Vector2 GetMeter2LocalUnit(Transform parent)
    {
        var rect = GetLocalUnitRegion(PlayRegion, parent);
        // Gives local units per metre on each axis. For example, a rect 400 units wide over 2000 m
        // gives 0.2. PlayRegion must already be set.
        return new Vector2(rect.width / PlayRegion.SizeMeter.x, rect.height / PlayRegion.SizeMeter.y);
    }

    /// <summary>
    /// 地図の方位が変更されたときに方位を通知します
    /// </summary>
    public IObservable<float> OnChangeBearingObservable()
    {
        return onChangeBearingObservable_;
    }

    protected override void OnAwake()
    {
        fieldImpl_ = MapFieldImpl.AddMapFieldComponent(this.transform);

        // Samples Bearing every frame while the map is available and emits only on change. Publish
        // with RefCount shares one frame subscription among all subscribers and drops it when the
        // last one leaves.
        onChangeBearingObservable_ = 
            this.UpdateAsObservable()
                .Where(_ => Available)
                .Select(_ => Bearing)
                .DistinctUntilChanged()
                .Publish()
                .RefCount();
    }

    Location LoadLocation(Ref<bool> isTooFar)
    {
        var last = MapField.GetLastLocation();

        // When the whole cache was restored in a solo quest, the cached base location is reused
        // unless the player is farther from it than CacheActionPointRepickUpCheckDistance. In that
        // case isTooFar is set and the current location is kept. For multi quests isTooFar is left
        // untouched.
        if (MapBody.IsCacheRestoreAll)
        {
            var cacheBaseLoc = MapBody.GetCacheData().BaseLocation.ToLocation();
            
            if (!MapBody.GetGameData().QuestData.IsMultiQuest)
            {
                isTooFar.Set(Location.DistanceMeter(last, cacheBaseLoc) > MapBody.Parameter.CacheActionPointRepickUpCheckDistance);
                if (!isTooFar)
                {
                    last = cacheBaseLoc;
                }
            }
        }
        return last;
    }

    public IEnumerator LoadMap(Ref<CandidatePointDataSet> refCandidates, Ref<bool> isTooFar, Ref<MapLoadResult> result)
    {
        // The old map is destroyed before GPS is re-initialised, so if any later step fails no
        // previous map remains.
        if (fieldImpl_ != null)
        {
            fieldImpl_.DestroyMap();
        }

        yield return Init();

        // Init stores a location only when GPS starts successfully, so having no location here
        // means GPS failed.
        if (!HasLocation)
        {
            refCandidates.Set(null);
            result.Set(MapLoadResult.GpsError);
            yield break;
        }

        {
            SingletonBehaviour<GpsPoint>.Instance.SetUp();
            var location = new Ref<Location>();
            location.Set(LoadLocation(isTooFar));

            // A non-host replaces the local choice with the host's location, or a cached one, so
            // every player builds the same region.
            if (MapBody.IsMultiConnect)
            {
                var success = new Ref<bool>();

                yield return WaitForSyncHostLocation(success, location);

                if (!success)
                {
                    refCandidates.Set(null);
                    result.Set(MapLoadResult.LoadMapError);
                    yield break;
                }
            }

            PlayRegion = new PlayableRegion(location, MapBody.Parameter.MapSizeMeter, MapBody.Parameter.DefaultZoom);
        }

        yield return WaitForLoadMap(refCandidates);

        // Success depends only on the impl being ready after the retry loop. If the user gave up
        // in that loop, the result is LoadMapError.
        result.Set(fieldImpl_.IsReady ? MapLoadResult.Success : MapLoadResult.LoadMapError);
        if (MapBody.IsMapMultiQuest)
        {
            // For map multi quests a minimap is captured with the region split into a 3 by 3 grid.
            // The result is already set, so the capture does not change it.
            yield return fieldImpl_.ScrapTexture(PlayRegion, new Point<int>(3, 3), t =>
            {
                MiniMap = t;
            });
        }
        yield return null;
    }

    /// <summary>
    /// Unlike LoadMap, this keeps the old map, ignores cached and multiplayer base locations and
    /// centres on the latest location. fieldImpl_.ReloadMap reuses the loaded map when it is ready.
    /// </summary>
    public IEnumerator ReloapMap(Ref<CandidatePointDataSet> refCandidates, Ref<MapLoadResult> result)
    {
        yield return Init();

        if (!HasLocation)
        {
            refCandidates.Set(null);
            result.Set(MapLoadResult.GpsError);
            yield break;
        }

        PlayRegion = new PlayableRegion(GetLastLocation(), MapBody.Parameter.MapSizeMeter, MapBody.Parameter.DefaultZoom);

        yield return fieldImpl_.ReloadMap(PlayRegion, refCandidates);

        result.Set(fieldImpl_.IsReady ? MapLoadResult.Success : MapLoadResult.LoadMapError);

        yield return null;
    }

    IEnumerator Init()
    {
        // Clearing both keeps Available false for the whole re-initialisation, which also stops
        // Update from moving the map.
        LastUpdateLocation = null;
        PlayRegion = null;

        var result = new Ref<Geometry.GpsInitResult>();
        var location = new Ref<Location>();

        yield return Geometry.WaitForInitGpsWithDialog(result, location, 5f, "RetryDiagBtnText", "BackTitleDiagBtnText", MapBody.Parameter.GpsInitAllowErrorMeter);

        if (result == Geometry.GpsInitResult.Success)
        {
            // 精度が良くなるまで待機（GPS初期化しかした）
            yield return new WaitUntilWithTimeLimit(() => Geometry.LocationAccuracy < MapBody.Parameter.GpsInitDesireAllowErrorMeter, 5f);

            // 地図描画時に繰り返しの描画を行う際に、GPSを1回とって終わりでは精度が悪くなり
            // 毎回 座標がぶれる原因となるので、毎回描画直前にGPSを取得するのをやめる。
            // ただし描画直前に取得することを辞めたおかげで失敗するときがあるので、
            //GPSの取得のあとに精度取得できるるのをできるだけ短時間で調べ、初回のロケーションを更新する
            //これ以上は座標の更新をしない
            float timeout = Time.time + 0.2f;
            // Within 0.2 s the first running raw fix is taken. It replaces the initial location
            // only if it lies more than 1 m away (squared distance above 1). If no running fix
            // arrives, the initial location is kept.
            while (Time.time < timeout)
            {
                Location latlon;
                if (Geometry.LastRawLocation(out latlon) == LocationServiceStatus.Running)
                {
                    float sqrDistance = location.V.DistanceToLocation(latlon).sqrMagnitude;
                    if (sqrDistance > 1)
                    {
                        location.Set(latlon);
                    }
                    break;
                }
                yield return null;
            }
            // Reached only on GPS success, so on failure LastUpdateLocation stays null and callers
            // report GpsError.
            LastUpdateLocation = location;
        }
    }

    public IEnumerator Unload()
    {
        // Returns the impl's coroutine without starting it; the caller must run it.
        return fieldImpl_.UnloadMap();
    }

    public float Meter2Unit(float meter)
    {
        return fieldImpl_.Meter2WorldUnit(meter);
    }
      
    public float Unit2Meter(float length)
    {
        return fieldImpl_.WorldUnit2Meter(length);
    }

    /// <summary>
    /// 位置情報をMap空間中での座標に変換
    /// </summary>
    public Vector2 Location2Unit(Location location)
    {
        return fieldImpl_.Location2Unit(location);
    }

    /// <summary>
    /// ゲーム世界内での座標をLocationに変換
    /// </summary>
    public Location Unit2Location(Vector2 pos)
    {
        return fieldImpl_.Unit2Location(pos);
    }

    IEnumerator WaitForLoadMap(Ref<CandidatePointDataSet> refCandidates)
    {
        bool skip = false;

        do
        {
            // Retries until the map is ready or the user picks dialog button 0, which sets skip.
            // The dialog appears only after a failed attempt.
            yield return fieldImpl_.LoadMap(PlayRegion, refCandidates);

            if (!fieldImpl_.IsReady)
            {
                yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNoWithId(
                    "ConnectionErrorDiagTitle",
                    "ConnectionErrorDiagMsg",
                    (int s) => { skip = s == 0; },
                    null
                );
            }
        }
        while (!skip && !fieldImpl_.IsReady);
    }

    IEnumerator WaitForSyncHostLocation(Ref<bool> success, Ref<Location> result)
    {
        // The host keeps its own location and sends it out. A client prefers a valid base location
        // from the multi cache and otherwise waits for the region message, whose outcome sets
        // success.
        if (AlneTec.NormerelNetwork.isHost)
        {
            success.Set(true);
            MapBody.GetMultiController().SendRegion(result.V);
        }
        else
        {
            var cache = MapBody.GetMultiCacheData();

            if (cache != null && !cache.BaseLocation.IsNullOrInValid())
            {
                result.Set(cache.BaseLocation.ToLocation());
                success.Set(true);
            }
            else
            {
                yield return MapBody.GetMultiController().WaitForReciveRegion(success, result);
            }
        }
    }

    void Update()
    {
        // Only a fix from a running service with accuracy within GpsAllowErrorMeter replaces
        // LastUpdateLocation, so poor fixes leave the map where it is.
        if (!Available || !MapBody.IsMovable)
        {
            return;
        }

        Location newLocation;
        LocationServiceStatus status = Geometry.LastRawLocation(out newLocation);
        if (status != LocationServiceStatus.Running)
        {
            return;
        }

        if (Geometry.LocationAccuracy > MapBody.Parameter.GpsAllowErrorMeter)
        {
            return;
        }
        LastUpdateLocation = newLocation;

        UpdateMapLocation();
    }

    void UpdateMapLocation()
    {
        if (!Available || !MapBody.IsMovable)
        {
            return;
        }

        Location location;
        // Reads the stored fix back through GetLastLocation, whose status comes from
        // Geometry.Status and so is checked again here.
        LocationServiceStatus status = MapField.GetLastLocation(out location);
        if (status != LocationServiceStatus.Running)
        {
            return;
        }

        // The interpolator is created at the first location, so the animation starts there instead
        // of at a default value.
        if (interp_ == null)
        {
            interp_ = new InterpLocation(location, Interp.Type.EaseOut, 1);
        }

        // Each frame sets the new target and advances one ease-out step, so the map centre glides
        // toward GPS jumps instead of snapping.
        interp_.SetAnimValue(location);
        interp_.Update();

        fieldImpl_.CenterLocation = interp_.Value;
    }

    [Conditional("TL_DEBUG")]
    void START_DEBUG_LOG_LOCATION(Location location, Vector2 accurac)
    {
        // Compiled only in TL_DEBUG builds, like DEBUG_CREATE.
        StartCoroutine(DEBUG_LOG_LOCATION(location, accurac));
    }

    IEnumerator DEBUG_LOG_LOCATION(Location start, Vector2 accuracy)
    {
        while (!MapBody.IsMovable)
        {
            Location location;
            var status = Geometry.LastRawLocation(out location); 
            if (status == LocationServiceStatus.Running)
            {
            }
            yield return null;    
        }
    }
}
