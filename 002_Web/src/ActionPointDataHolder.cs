/*
 * Holds a map's action points, the variables bound to them, and the ranges of unique ids whose
 * points start hidden, and turns stored entries into MapActionPoint objects. A holder is built
 * either from ApInfo lists through AddAp or from a cache, and the cache path restores variables
 * before points. New points come from NewAp, NewNextAp or NewApFromHostPlayer, and a hide range
 * may be recorded for each one. A relocation cycle calls OnBeforeRelocate, which drops fixed and
 * finished points and rebuilds the candidate searcher, and then Relocate, which moves, unplaces
 * and re-adds fixed points. RestoreByHost overwrites the local state from a host's cache.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionPointDataHolder
{
  public class Param
  {
    /// <summary>
    /// Handed to the point table's constructor together with offset_, and read only when a holder
    /// is constructed.
    /// </summary>
    public const int stride_ = 400;
    public readonly int offset_;
    public DynamicCandidateSearch dynamicCpSearcher_;
    public Param(MapMultiController controller)
    {
      // The controller's PlayerId is read through NullEx.N and clamped so the offset is never
      // below zero: a PlayerId of 2 gives 2, and a negative result gives 0.
      this.offset_ = Mathf.Max(0, NullEx.N(controller, c => c.PlayerId));
    }
  }
  /// <summary>
  /// Both public constructors chain here, so every table exists and is empty before AddAp or the
  /// cache restore fills it.
  /// </summary>
  private ActionPointDataHolder(DynamicCandidateSearch cpSearcher,ActionPointDataHolder.Param uniqIdParam)
  {
    this.HideFlagedUniqIdList = new List<IdRange>();
    this.VariableHolder = new MapActionVariableTable();
    this.ApDataHolder = new MapActionPointDataTable(Param.stride_, uniqIdParam.offset_);
    this.DynamicCpSearcher = cpSearcher;
  }

  public ActionPointDataHolder(List<ActionPointUtility.ApInfo> apList,DynamicCandidateSearch cpSearcher,ActionPointDataHolder.Param uniqIdParam) : this(cpSearcher,uniqIdParam)
  {
    this.AddAp(apList);
  }

  public ActionPointDataHolder(
    ActionPointCacheData cache, IEnumerable<ActionPointMasterData> masterList, DynamicCandidateSearch cpSearcher,ActionPointDataHolder.Param uniqIdParam)
    : this(cpSearcher, uniqIdParam)
  {
    // Variables are restored first because ApDataHolder.Restore receives the variable table to
    // bind the restored points to.
    this.VariableHolder.Restore(cache.VariableTable);
    this.HideFlagedUniqIdList = cache.ActionPointTable.HideUniqIdList;
    this.ApDataHolder.Restore(cache.ActionPointTable, this.VariableHolder, masterList);
  }

  /// <summary>
  /// Any negative id is invalid, while zero and above pass.
  /// </summary>
  public static bool IsValidUniqId(int uniqApId)
  {
    return uniqApId >= 0;
  }

  #region AP

  public List<IdRange> HideFlagedUniqIdList { get; private set; }
  public IEnumerable<MapActionVariable> Variables { get {return this.VariableHolder.Datas;} }

  MapActionVariableTable VariableHolder { get; set; }
  MapActionPointDataTable ApDataHolder { get; set; }
  public IEnumerable<MapApData> ApDatas { get { return this.ApDataHolder.Datas; } }
  public DynamicCandidateSearch DynamicCpSearcher { get; set; }

  public MapActionVariableTableCacheData GetVariableCache()
  {
    return this.VariableHolder.CreateCache();
  }

  public MapActionPointTableCacheData GetApDataCache()
  {
    return new MapActionPointTableCacheData(this.ApDataHolder, this.HideFlagedUniqIdList);
  }

  /// <summary>
  /// Groups the uniq ids of placed points by their master, and the unplaced variant below uses the
  /// opposite filter.
  /// </summary>
  public Dictionary<ActionPointMasterData, List<int>> GetPlacedMasterId2UniqIdTable()
  {
    return this.ApDataHolder.Datas.Where(item => item.IsPlaced).Merge2Dictionary(x => x.master_, x=>x.UniqId);
  }

  public Dictionary<ActionPointMasterData, List<int>> GetUnplacedMasterId2UniqIdTable()
  {
    return this.ApDataHolder.Datas.Where(item => !item.IsPlaced).Merge2Dictionary(x => x.master_, x=>x.UniqId);
  }

  /// <summary>
  /// The points are yielded lazily, so each enumeration builds new MapActionPoint objects and may
  /// bind new variables.
  /// </summary>
  public IEnumerable<MapActionPoint> CreatePlacedMapActionPoints()
  {
    foreach(var data in this.ApDataHolder.Datas.Where(ap=>ap.IsPlaced)){
      yield return this.CreateMapActionPoint(data);
    }
  }

  MapActionPoint CreateMapActionPoint(MapApData data)
  {
    // Lets the int overload return null for an id the table does not hold.
    if(data == null)
      {
        return null;
      }

    // Binds a variable if the point has none yet, which is the case for unplaced points of masters
    // that are not shared.
    var variable = this.VariableHolder.GetOrNewVariableWithBind(data);
    // A point is hidden when any recorded range contains its id.
    var isHide = (this.HideFlagedUniqIdList.Any(a=>a.Contains(data.UniqId)));
    var action = new MapAction(data.UniqId, data.master_, variable);

    // Restored or listed points pass false in the last argument, while the three Create*New
    // methods pass true.
    return new MapActionPoint(action, data.LatLon, isHide, false);
  }

  public MapActionPoint CreateMapActionPoint(int uniqId)
  {
    return this.CreateMapActionPoint(this.ApDataHolder.GetDataOrDefault(uniqId));
  }
  
  public MapActionPoint CreateNextActionPoint(QuestGameData game, int uniqId)
  {
    // The successor is built from the current point and copies its location, and null is returned
    // when the table gives no successor.
    MapApData currentApPair = this.ApDataHolder.GetDataOrDefault(uniqId);
    MapApData nextApPair = NewNextAp(currentApPair, game);
    if(nextApPair == null)
      return null;
    MapActionVariable variable = VariableHolder.GetDataOrDefault(nextApPair.VariableId);
    var action = new MapAction(nextApPair.UniqId, nextApPair.master_, variable);

    // The hide flag comes from a coin toss weighted by the current point's master, not the new
    // one, and a true result also records the new id as hidden.
    return new MapActionPoint(action, nextApPair.LatLon, GetIsHideOnOutOfRader(nextApPair.UniqId, currentApPair.master_.FarAwayUnknownRate), true);
  }

  public MapActionPoint CreateNewActionPoint(ActionPointMasterData master, Location location)
  {
    // For an unshared master placed at a null location, NewAp binds no variable, so the variable
    // looked up here can be null.
    var apPair = this.NewAp(master, location);
    var variable = this.VariableHolder.GetDataOrDefault(apPair.VariableId);
    var action = new MapAction(apPair.UniqId, apPair.master_, variable);

    return new MapActionPoint(action, location, this.GetIsHideOnOutOfRader(apPair.UniqId, master.FarAwayUnknownRate), true);
  }

  /// <summary>
  /// The host supplies the id, the variable id and the hide decision, so no coin toss happens on
  /// this side.
  /// </summary>
  public MapActionPoint CreateNewActionPointFromHostPlayer(ActionPointMasterData master, Location location, int apUniqId, int variableId, bool hideOutRader)
  {
    if(master == null) { return null; }
    MapActionVariable variable;
    var apPair = this.NewApFromHostPlayer(apUniqId, master,variableId,location, out variable);
    var action = new MapAction(apPair.UniqId, apPair.master_, variable);

    // Recording the range keeps later CreateMapActionPoint calls and cache snapshots in line with
    // the host's flag.
    if(hideOutRader)
    {
      this.AddHideRange(apUniqId);
    }

    return new MapActionPoint(action, location, hideOutRader, true);
  }

  public void Remove(int uniqId)
  {
    // RemovePop both deletes and returns the entry, and an unknown id does nothing.
    var ap = this.ApDataHolder.RemovePop(uniqId);
    if(ap != null)
    {
      var variable = this.VariableHolder.GetDataOrDefault(ap.VariableId);
      // The variable is dropped only when RemoveApUniqId returns false and the master is not
      // shareable, so variables of shared masters stay in the table. Hide ranges are left
      // untouched.
      if(variable != null && !variable.RemoveApUniqId(uniqId) && !ap.master_.shareEnable_)
      {
        VariableHolder.Remove(variable.UniqId);
      }
    }
  }

  public void Relocate(Dictionary<int, Location> placedUniqIdLocationTable, List<int> unplacedUniqIdLit, List<ActionPointUtility.ApInfo> fixedAp)
  {
    // Ids missing from the table are skipped. A point without a variable gets one before being
    // placed, matching NewAp, which binds for every placed point.
    foreach(var kvp in placedUniqIdLocationTable)
    {
      var ap = this.ApDataHolder.GetDataOrDefault(kvp.Key);
      if(ap != null)
      {
        if(ap.VariableId < 0)
        {
          this.VariableHolder.GetOrNewVariableWithBind(ap);
        }
        ap.SetLocation(kvp.Value);
      }
    }

    foreach(var uniqId in unplacedUniqIdLit)
    {
      var ap = this.ApDataHolder.GetDataOrDefault(uniqId);
      if(ap != null)
      {
        // Unplacing keeps the point's variable and only clears its location.
        ap.SetLocation(Location.null_);
      }
    }

    // Fixed points are re-created fresh after the move, and AddAp also regroups the hide ranges.
    this.AddAp(fixedAp);
  }

  public void Replace(int uniqId, Location newLocation)
  {
    var ap = this.ApDataHolder.GetDataOrDefault(uniqId);
    // Only moves points that are already placed, so unknown or unplaced ids are ignored.
    if(ap == null || !ap.IsPlaced) { return; }
    ap.SetLocation(newLocation);
  }

  public void CheckFinishAp(QuestGameData game)
  {
    if(game == null) { return; }
    // Matches are copied into a list before removal, so the table is not changed while its Datas
    // is still being enumerated. Points without a variable are never judged.
    var removeApList = new List<MapApData>(
      this.ApDataHolder.Datas
                      .Where(item=>item.VariableId >= 0)
                      .Where(item=>
                             {
                               var variable = VariableHolder.GetDataOrDefault(item.VariableId);
                               return ActionPointJudge.IsFinished(game, variable, item.master_);
                             }));
    foreach(var item in removeApList)
    {
      this.Remove(item.UniqId);
    }
  }

  public void OnBeforeRelocate(QuestGameData game, PlayableRegion region, CandidatePointDataSet candidates)
  {
    // Fixed points go first, then finished ones, and only then is the searcher rebuilt for the new
    // region and candidates.
    this.RemoveAllFixedAp();
    this.CheckFinishAp(game);
    this.DynamicCpSearcher = new DynamicCandidateSearch(region, candidates);
  }

  public void RemoveAllFixedAp()
  {
    var removeApList
      = new List<MapApData>(this.ApDataHolder.Datas.Where(item => item.master_.attribute_ == MapActionPointAttribute.FixedPoint));
    foreach(var item in removeApList)
    {
      this.Remove(item.UniqId);
    }
  }

  #endregion

  #region ActionPoint

  public MapApData GetApPair(int uniqId)
  {
    return this.ApDataHolder.GetDataOrDefault(uniqId);
  }

  public bool ExistActionPoint(int uniqId)
  {
    return this.ApDataHolder.Exist(uniqId);
  }
  #endregion

  #region Variable
  public MapActionVariable GetVariableOrDefault(int uniqId)
  {
    return this.VariableHolder.GetDataOrDefault(uniqId);
  }
  #endregion

  public void RestoreByHost(ActionPointCacheData cache, QuestData questData, out List<MapActionPoint> addedAp, out List<int> removedApIds)
  {
    // The host's hide list replaces the local one before the added points below read it.
    this.HideFlagedUniqIdList = cache.ActionPointTable.HideUniqIdList;

    List<int> addedVariables, removedVariables;
    this.VariableHolder.Restore(cache.VariableTable, out addedVariables, out removedVariables);

    List<MapApData> addedApList;
    this.ApDataHolder.RestoreByHost(cache.ActionPointTable, this.VariableHolder, questData, out addedApList, out removedApIds);

    addedAp = new List<MapActionPoint>();
    // Each point the host added becomes a MapActionPoint with its hide flag taken from the new
    // list.
    foreach (var item in addedApList.SelfOrEmpty())
    {
      var variable = this.VariableHolder.GetDataOrDefault(item.VariableId);
      var action = new MapAction(item.UniqId, item.master_, variable);
      var isHide = this.HideFlagedUniqIdList.Any(x => x.Contains(item.UniqId));

      addedAp.Add(new MapActionPoint(action, item.LatLon, isHide, false));
    }

    foreach (var removedId in removedApIds)
    {
      // Calls the table's own Remove rather than Remove(int), so the variable cleanup done there
      // is skipped.
      this.ApDataHolder.Remove(removedId);
    }
  }

  void AddAp(List<ActionPointUtility.ApInfo> apList)
  {
    // Called once before any new id is drawn in this batch.
    ApDataHolder.CheckNextUniqId();

    foreach (var apInfo in apList)
    {
      if(apInfo.Locations.HasAny())
      {
        // The first hideApNum points created are hidden: if CalcHideApNum(5) returned 2, the ids
        // created for locations 0 and 1 get a range.
        var hideApNum = apInfo.MasterData.CalcHideApNum(apInfo.Locations.Count);
        foreach (var p in apInfo.Locations.Select((v, i) => new { v, i }))
        {
          var apPair = this.NewAp(apInfo.MasterData, p.v);
          if (p.i < hideApNum)
          {
            this.AddHideRange(apPair.UniqId);
          }
        }
      }
      if(apInfo.UnPlacedNum > 0)
      {
        // Unplaced points use their own count for the hidden share, separately from the placed
        // ones.
        var hideApNum = apInfo.MasterData.CalcHideApNum(apInfo.UnPlacedNum);
        foreach (var i in Enumerable.Range(0, apInfo.UnPlacedNum))
        {
          var apPair = this.NewAp(apInfo.MasterData, Location.null_);
          if (i < hideApNum)
          {
            this.AddHideRange(apPair.UniqId);
          }
        }
      }
    }

    // Ranges were added one id at a time, so they are regrouped once after the whole batch.
    this.OptimizeHideRange();
  }
  private MapApData NewAp(ActionPointMasterData master, Location location)
  {
    var apPair = this.ApDataHolder.NewApPair(master);
    // A variable is bound only for shared masters or placed points, and other points get one later
    // in Relocate or CreateMapActionPoint.
    if(master.shareEnable_ || !location.IsNull())
    {
      var variable = this.VariableHolder.GetOrNewVariableWithBind(apPair);
    }

    apPair.SetLocation(location);
    return apPair;
  }
  private MapApData NewNextAp(MapApData ap,QuestGameData game)
  {
    var apPair = this.ApDataHolder.NewNextApPair(ap, game);
    if(apPair != null)
    {
      // A successor always gets a variable and inherits its predecessor's location.
      var variable = this.VariableHolder.GetOrNewVariableWithBind(apPair);
      apPair.SetLocation(ap.LatLon);
    }
    return apPair;
  }

  private MapApData NewApFromHostPlayer(int uniqId, ActionPointMasterData master, int variableId, Location location, out MapActionVariable variable)
  {
    var apPair = this.ApDataHolder.NewApFromHostPlayer(uniqId, master, variableId, location);
    variable = this.VariableHolder.GetOrNewVariableWithBind(apPair);
    return apPair;
  }

  void AddHideRange(int startUniqId, int length = 1)
  {
    // A zero length adds nothing, and the default length covers a single id.
    if(length == 0) { return; }
    this.HideFlagedUniqIdList.Add(new IdRange{StartId = startUniqId, Length = length});
  }

  void OptimizeHideRange()
  {
    // Every range is expanded to its ids, and IdRange.Create rebuilds the list from that flattened
    // sequence.
    this.HideFlagedUniqIdList = IdRange.Create(this.HideFlagedUniqIdList.SelectMany(x => x.ToIdList()));
  }

  bool GetIsHideOnOutOfRader(int apUniqId,int randomness)
  {
    // Each call tosses a new coin, and a true result appends another range for the id.
    var coin = RandomUtility.CoinToss(randomness);
    if(coin)
    {
      this.AddHideRange(apUniqId);
    }
    return coin;
  }
}
