/*
 * Keeps every map fog in one of two per-cell tables on a grid laid over the playable region: live
 * fogs in FogTable and absorbed fogs in AbsorbedFogTable. BeforeSetup clears old objects and
 * tables, builds the grid and fills the prefab pools; CreateInstance then fills both tables, and
 * Initialized turns true only after both steps. While initialized, Update keeps one UpdateLoop
 * coroutine running. Each pass shows or hides fogs as grid rects change, absorbs live fogs within
 * radar range of the GPS point, and reborns on-screen absorbed fogs whose time has passed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using starling;

public class FogManager : SingletonBehaviour<FogManager>
{
    [SerializeField]
    RectTransform mapButton_;

    [SerializeField]
    Transform absorbedFogHolder_;

    /// <summary>
    /// Source of the fog prefabs, radius coefficient, per-frame spawn limit, update interval and
    /// absorb path, all read below through Param.
    /// </summary>
    CachedObject<MapFogParameter> param_ = new CachedObject<MapFogParameter>("MapFogParameter", ResourceLoader.DataFolder.MapParameter);
    /// <summary>
    /// Enumerator of the running UpdateLoop, or null when none runs; Update uses it to keep at most
    /// one loop alive.
    /// </summary>
    IEnumerator updateLoop_;

    // Property & Field

    static QuestGameData Game
    {
        // Both return null while no MapBody instance is valid, so callers such as AbsorbFog check
        // before use.
        get { return SingletonBehaviour<MapBody>.IsValid ? SingletonBehaviour<MapBody>.Instance.GameData : null; }
    }

    static MapCacheHolder Cache
    {
        get { return SingletonBehaviour<MapBody>.IsValid ? SingletonBehaviour<MapBody>.Instance.Cache : null; }
    }

    public RectTransform MapButton
    {
        get { return mapButton_; }
    }

    public Transform AbsorbedFogHolder
    {
        get { return absorbedFogHolder_; }
    }
    
    public MapFogParameter Param
    {
        get { return param_.I; }
    }

    public static bool Initialized
    {
        get
        {
            // Needs FogTable from CreateInstance and FogGridRegion from BeforeSetup; StopAndDelete
            // clears both, which makes Update stop the loop.
            return SingletonBehaviour<FogManager>.IsValid
                && SingletonBehaviour<FogManager>.Instance.FogTable != null
                && SingletonBehaviour<FogManager>.Instance.FogGridRegion != null;
        }
    }

    /// <summary>
    /// Indexed [x, y] by grid cell; a cell's set stays null until the first fog is registered
    /// there.
    /// </summary>
    HashSet<MapFog>[,] FogTable    { get; set; }
    HashSet<MapFog>[,] AbsorbedFogTable { get; set; }

    /// <summary>
    /// Squared absorb distance in local units, compared against squared distances so no square root
    /// is needed.
    /// </summary>
    float SqrLaderRadius { get; set; }

    /// <summary>
    /// One pool per fog type; types whose prefab list was null have no entry, so Spawn or Recall
    /// with them throws KeyNotFoundException.
    /// </summary>
    Dictionary<FogType, PrefabStorage<Animator>> FogStorage { get; set; }
    public GridRegion FogGridRegion { get; private set; }


    // MonoBehaviour functions
    
    void OnEnable()
    {
        if (FogGridRegion != null)
        {
            // UpdateAbsorbedFogs reads the region's last screen rect to choose which absorbed fogs
            // may reborn.
            FogGridRegion.ClearLastScreenRect();
        }

        // Dropping the stored enumerator lets Update start a fresh loop instead of waiting on one
        // from before the disable.
        updateLoop_ = null;
    }

    void StartUpdateLoop()
    {
        if (updateLoop_ == null)
        {
            updateLoop_ = UpdateLoop();
        }

        this.StartCoroutine(updateLoop_, () => updateLoop_ = null);
    }


    // public functions

    public Animator Spawn(FogType type, Vector2 initLocalPos)
    {
        // Takes an Animator from the type's pool, parented under this transform, then sets its
        // position and a unit scale.
        var obj = FogStorage[type].Spawn(transform);
        obj.enabled = true;
        obj.transform.SetLocalPos2D(initLocalPos);
        obj.transform.SetLocalScale2D(Vector2.one);

        return obj;
    }

    public void Recall(FogType type, ref Animator obj)
    {
        // Disabled before it goes back to the pool; obj is passed by ref so the pool can update
        // the caller's variable.
        if (obj != null) obj.enabled = false;
        FogStorage[type].Recall(ref obj);
    }


    // private functions

    void CreateRegion(PlayableRegion region)
    {
        var radius = MapBody.Parameter.RaderRadius;

        FogGridRegion = new GridRegion(region, Vector2.one * radius, transform);

        // Radar radius in local units plus half the first fog sprite's width times
        // RaderRadiusCoef, squared; e.g. 10 units, sprite width 2 and coef 0.5 give (10 + 0.5)^2 =
        // 110.25.
        SqrLaderRadius = Mathf.Pow(FogGridRegion.Meter2LocalUnit(radius) + Param.FogPrefabs[0].GetComponentInChildren<SpriteRenderer>().sprite.bounds.size.x / 2 * Param.RaderRadiusCoef, 2);
    }

    void StopAndDelete()
    {
        // Coroutines stop first so no loop or absorb animation touches the objects and tables
        // being destroyed.
        base.StopAllCoroutines();
        updateLoop_ = null;

        transform.DestroyChildren();
        absorbedFogHolder_.DestroyChildren();

        FogGridRegion = null;

        FogTable = null;
        AbsorbedFogTable = null;
    }

    IEnumerable<MapFog> GetFogsAtCell(HashSet<MapFog>[,] table, int x, int y)
    {
        // A missing table, an out-of-grid cell or an empty cell yields nothing, so callers may
        // pass rects that reach past the grid.
        if (table == null || FogGridRegion == null || !FogGridRegion.GridRect.Contains(x, y))
        {
            yield break;
        }

        if (table[x, y] == null)
        {
            yield break;
        }

        foreach (var fog in table[x, y])
        {
            yield return fog;
        }

    }

    IEnumerable<MapFog> GetFogsAtRect(HashSet<MapFog>[,] table, RectInt rect)
    {
        foreach (var p in rect.Range())
        {
            foreach (var fog in GetFogsAtCell(table, p.x_, p.y_))
            {
                yield return fog;
            }
        }
    }

    Dictionary<FogType, PrefabStorage<Animator>> LoadFogStorage(string eventPrefabName)
    {
        // load
        var fogStorage = new Dictionary<FogType, PrefabStorage<Animator>>();
        var eventFogStorage = MapFogParameter.LoadEventFogs(eventPrefabName);

        foreach (FogType type in Enum.GetValues(typeof(FogType)))
        {
            // Normal types use Param.FogPrefabs and other types use the event fogs loaded by name;
            // in both cases the prefab is picked by the type's zero-based level.
            var fogs = FogProperty.IsNormalFog(type) ? Param.FogPrefabs : eventFogStorage;

            // A null event list leaves those types out of the dictionary.
            if (fogs != null)
            {
                fogStorage.Add(type, new PrefabStorage<Animator>(fogs[FogProperty.GetFogLevelZeroOrigin(type)]));
            }

        }

        return fogStorage;
    }


    // call this on setup
    public void BeforeSetup(PlayableRegion region, string eventFogPrefabName)
    {
        // Order matters: old objects and tables go first, then the grid is built from the region,
        // then the pools; CreateInstance must follow before Initialized turns true.
        StopAndDelete();
        CreateRegion(region);

        FogStorage = LoadFogStorage(eventFogPrefabName);
    }

    public void CreateInstance(Dictionary<FogType, Point<int>[]> cells, bool isRestore, List<FogCacheData> cacheFogs)
    {
        FogTable = new HashSet<MapFog>[FogGridRegion.GridWidth, FogGridRegion.GridHeight];
        AbsorbedFogTable = new HashSet<MapFog>[FogGridRegion.GridWidth, FogGridRegion.GridHeight];

        // Grid count across the map, used to turn a cell index into a 0 to 1 factor across the
        // region rect.
        var mapSizeMeter = Param.GetGridNum(MapBody.Parameter.MapSizeMeter);

        foreach (var cell in cells)
        {
            var type = cell.Key;

            // Without restore data every cell of the type starts live.
            var remainingNum = cell.Value.Count();

            if (isRestore)
            {
                // On restore, the cached live count for this type replaces the cell count.
                var data = cacheFogs.FirstOrDefault(x => x.Type == type);
                if (data != null)
                {
                    remainingNum = data.Num;
                }
            }
            
            foreach (var indexedCell in cell.Value.Select((v, i) => new { v, i }))
            {
                var randomOffset = RandomUtility.ThreadSafeRangeVector(0, 1);

                // Cell index plus a random offset, divided by the grid count, gives the lerp
                // factor; e.g. cell (3, 4), offset (0.5, 0.5) and a count of 10 give (0.35, 0.45).
                var localPos = MathfEx.Lerp(FogGridRegion.RegionLocalRect.min, FogGridRegion.RegionLocalRect.max, (indexedCell.v.ToVector2() + randomOffset) / mapSizeMeter);
                // The first remainingNum cells in list order stay live and the rest start
                // absorbed; e.g. 5 cells with a cached count of 2 put indices 0 and 1 in FogTable
                // and 2 to 4 in AbsorbedFogTable.
                var fogTable = indexedCell.i < remainingNum ? FogTable : AbsorbedFogTable;

                var fog = new MapFog(type, localPos);

                if (fogTable == AbsorbedFogTable)
                {
                    fog.Absorbed();
                }

                RegisterToFogTable(fogTable, fog);
            }
        }

    }

    int[] GetFogNum(HashSet<MapFog>[,] table)
    {
        // One counter per FogType indexed by the enum's integer value, so the values are expected
        // to run from 0 to count minus one.
        var num = new int[EnumExtensions.Length<FogType>()];

        if (table == null)
        {
            // A missing table gives all zeros rather than null.
            return num;
        }

        foreach (var fogs in table)
        {
            if (fogs == null)
            {
                continue;
            }

            foreach (FogType v in Enum.GetValues(typeof(FogType)))
            {
                num[(int)v] += fogs.Count(x => x.Type == v);
            }
        }

        return num;

    }

    public int[] GetFogNum()
    {
        return GetFogNum(FogTable);
    }

    public int[] GetAbsorbedFogNum()
    {
        return GetFogNum(AbsorbedFogTable);
    }

    void RegisterToFogTable(HashSet<MapFog>[,] table, MapFog obj)
    {
        // The cell always comes from InitLocalPos, as in RemoveFromTable, so a fog moved during
        // absorption is still found under its original cell.
        var pt = FogGridRegion.GetIndexOf(obj.InitLocalPos);
        if (table[pt.x_, pt.y_] == null)
        {
            table[pt.x_, pt.y_] = new HashSet<MapFog>();
        }
        table[pt.x_, pt.y_].Add(obj);
    }

    bool RemoveFromTable(HashSet<MapFog>[,] table, MapFog fog)
    {
        var pt = FogGridRegion.GetIndexOf(fog.InitLocalPos);
        // Expects the fog to be registered in this table, since the cell's set is read without a
        // null check.
        return table[pt.x_, pt.y_].Remove(fog);
    }
    
    void SetDisable(RectInt rect)
    {
        foreach (var fog in GetFogsAtRect(FogTable, rect))
        {
            fog.SetActive(false);
        }
    }


    void Update()
    {
        if (!Initialized)
        {
            // Before setup, or after StopAndDelete, any running loop is stopped and forgotten.
            if (updateLoop_ != null)
            {
                StopCoroutine(updateLoop_);
                updateLoop_ = null;
            }
            return;
        }

        // Only one loop runs at a time; a new one starts on the first Update after the previous
        // one ends.
        if (updateLoop_ != null)
        {
            return;
        }

        updateLoop_ = UpdateLoop();

        // The lambda resets updateLoop_, which lets the check above start the next pass.
        this.StartCoroutine(updateLoop_, () => updateLoop_ = null);
    }

    IEnumerator WaitForCheckActive()
    {

        // Read once so the whole pass works on one region object.
        var fogGridRegion = FogGridRegion;

        RectInt[] fRect;
        RectInt[] tRect;

        if (fogGridRegion != null && fogGridRegion.Update(out fRect, out tRect))
        {
            foreach (var v in fRect)
            {
                SetDisable(v);
            }

            var counter = 0;
            foreach (var fog in tRect.SelectMany(r => GetFogsAtRect(FogTable, r)))
            {
                // Only fogs that need a new object count toward the limit: those with no instance
                // yet whose type's pool is empty.
                if (!fog.HasInstance && FogStorage[fog.Type].Empty)
                {
                    ++counter;
                }

                fog.SetActive(true);

                // After InstantiatableNumInFrame such fogs the pass waits a frame; e.g. with a
                // limit of 3, the third new object triggers the wait and the counter drops back to
                // 0.
                if (counter >= Param.InstantiatableNumInFrame)
                {
                    yield return null;
                    counter -= Param.InstantiatableNumInFrame;
                }
            }

        }
    }

    IEnumerator UpdateLoop()
    {

        // Each call does one pass and ends after UpdateInterval; Update then starts the next, so
        // passes are spaced by at least that interval.
        yield return new WaitUntil(() => Initialized);

        yield return WaitForCheckActive();
        
        if (MapBody.MapFieldUpdatable)
        {
            // SpeedLimit update check
            if (!SingletonBehaviour<MapSpeedLimitDialog>.IsValid || !MapSpeedLimitDialog.IsOverSpeedOrDefault)
            {
                UpdateAlivalFogs();
            }

            UpdateAbsorbedFogs();
        }

        yield return new WaitForSeconds(Param.UpdateInterval);
        
    }

    IEnumerable<MapFog> GetGPSArroundFogs(HashSet<MapFog>[,] table)
    {
        var gps = SingletonBehaviour<GpsPoint>.Instance.transform.GetLocalPos2D();
        var index = FogGridRegion.GetIndexOf(gps);
        // A 3 by 3 block of cells around the GPS cell, clamped to the grid; e.g. a GPS cell at (0,
        // 5) gives corners (0, 4) and (1, 6), a 2 by 3 rect.
        var min = FogGridRegion.GridRect.Clamp(index.x_ - 1, index.y_ - 1);
        var max = FogGridRegion.GridRect.Clamp(index.x_ + 1, index.y_ + 1);

        var rect = new RectInt(min, new Point<int>(max.x_ - min.x_ + 1, max.y_ - min.y_ + 1));
        

        foreach (var fog in GetFogsAtRect(table, rect))
        {
            yield return fog;
        }
    }

    void UpdateAbsorbedFogs()
    {
        // Candidates are gathered first because moving fogs between tables while the cell sets are
        // being enumerated would throw.
        var listToReborn = new HashSet<MapFog>();

        // Only absorbed fogs inside the last screen rect can reborn, so off-screen ones wait until
        // they are in view.
        foreach (var fog in GetFogsAtRect(AbsorbedFogTable, FogGridRegion.LastScreenRect))
        {
            // E.g. a fog absorbed at 100 s with a reborn time of 30 s reborns on the first pass
            // after 130 s.
            if (fog.LastAbsorbedTime + MapBody.Parameter.FogRebornTime < Time.time)
            {
                listToReborn.Add(fog);
            }

        }

        // Reborn fogs
        foreach (var fog in listToReborn)
        {
            RemoveFromTable(AbsorbedFogTable, fog);
            fog.Reborn();
            RegisterToFogTable(FogTable, fog);
        }

    }


    void UpdateAlivalFogs()
    {
        // serach objects can absorbable

        var listToAbsorb = new HashSet<MapFog>();

        // GPS position in this transform's local space, the same space as InitLocalPos.
        var lgps = (Vector2)(transform.InverseTransformPoint(SingletonBehaviour<GpsPoint>.Instance.transform.position));

        foreach (var fog in GetGPSArroundFogs(FogTable))
        {
            if (SqrLaderRadius > (fog.InitLocalPos - lgps).sqrMagnitude)
            {
                listToAbsorb.Add(fog);
            }

        }

        // Removing a fog from FogTable before its animation starts keeps it out of both tables
        // while in flight, so the next pass cannot absorb it again.
        foreach (var fog in listToAbsorb)
        {
            RemoveFromTable(FogTable, fog);
        }

        foreach (var fog in listToAbsorb)
        {
            StartCoroutine(AbsorbFog(fog));
        }

    }

    IEnumerator AbsorbFog(MapFog fog)
    {
        AudioManager.PlaySe(Se.SJakiabsorption, 0);

        fog.SetParent(absorbedFogHolder_);
        
        // Each pair from Param.Calculate is applied for one frame, with a rotation of minus the
        // map bearing about the z axis.
        foreach (var vv in Param.Calculate(fog.GetPos2D(), SingletonBehaviour<GpsPoint>.Instance.transform, mapButton_.transform))
        {
            fog.SetTransform(vv.First, vv.Second, -MapField.Bearing * Vector3.forward);
            yield return null;
        }
        
        // Only after the path ends is the fog marked absorbed and filed in AbsorbedFogTable, where
        // UpdateAbsorbedFogs can find it.
        fog.Absorbed();

        RegisterToFogTable(AbsorbedFogTable, fog);
        
        // Points depend on the fog's level and are added only while game data exists.
        if (Game != null)
            Game.PurifyPoint += GetPurifyPoint(fog.Type);
    }

    static float GetPurifyPoint(FogType type)
    {
        // Gives 0 before map parameters exist.
        if (MapBody.Parameter == null)
            return 0;

        return MapBody.Parameter.FogPurifyPoints[FogProperty.GetFogLevelZeroOrigin(type)];
    }
}

[Serializable]
public class FogRotOrbit : RotOrbit
{
    [SerializeField]
    AnimationCurve radiusCurve = new AnimationCurve();

    /// <summary>
    /// Radius is the curve's value at the normalized time, with the curve set in the inspector.
    /// </summary>
    protected override float GetRadius(float normalizedTime)
    {
        return radiusCurve.Evaluate(normalizedTime);
    }

}
