/*
 * Chooses map locations for action points and re-chooses them after the playable region moves.
 * PickupActionPoints builds one ApInfo per master entry and adds the fixed points. An ApRegion
 * then places points in three passes: must-put points in every grid cell, multi-map-reward points
 * round-robin across shuffled cells, and attribute-None points from all cells merged into one
 * pool. RePickupActionPoints keeps unique ids and pairs each with a new location through Repickup,
 * which relies on the same ApRegion methods. It reports the outcome as a PickupResultInfo. Each
 * candidate is used at most once, because SubRegion.Pop removes it from its cell.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public static class ActionPointUtility
{
    // 固定AP
    private static List<ApInfo> CreateFixedAp(CandidatePointDataSet data)
    {
        // Builds one ApInfo per fixed master entry, then adds every fixed location whose
        // action_point_id has a master entry; locations with an unknown id are dropped.
        var ret = data.fixedActionPointMasterDatas_.ToDictionary(
                ap => ap.Key,
                ap => new ApInfo(ap.Value)
                );

        foreach (var ap in data.FixedActionPoints.Where(ap => ret.ContainsKey(ap.action_point_id)))
        {
            ret[ap.action_point_id].AddLocation(ap.Location);
        }
        return ret.Values.ToList();
    }

    /// <summary>
    /// ActionPoint再抽選処理の成否
    /// </summary>
    public enum PickupResult
    {
        //再抽選に成功した
        Success,
        //絶対設置墓石の置き換えには成功し、ランダム配置墓石の置き換えに失敗
        OnlyMustApSuccess,
        //絶対設置墓石の置き換えに失敗
        Failed,
    }

    /// <summary>
    /// ActionPointの再抽選処理の結果
    /// </summary>
    public class PickupResultInfo
    {
        /// <summary>
        /// 再抽選処理の成否
        /// </summary>
        public readonly PickupResult result_;
        /// <summary>
        /// 置き換えに成功したAP
        /// </summary>
        public readonly List<ApNode> replacedActionPoints_;
        /// <summary>
        /// 置き換えに失敗したAPのID
        /// </summary>
        public readonly List<int> unReplacedUniqIdList_;
        /// <summary>
        /// 新規に設置したAP
        /// 古いリストの置き換え分に加えて、余りAPの設置が行われる
        /// </summary>
        public readonly List<ApNode> newPlacedActionPoints_;
        /// <summary>
        /// 余りAPの内、移動後の範囲に設置できなかったAP
        /// </summary>
        public readonly Dictionary<ActionPointMasterData, List<int>> unPlacedActionPoints_;
        /// <summary>
        /// 固定配置の情報
        /// </summary>
        public readonly List<ApInfo> newFixedActionPoints_;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PickupResultInfo(PickupResult result, List<ApNode> replaced,
            List<int> unReplacedUniqId, List<ApNode> newPlaced, Dictionary<ActionPointMasterData, List<int>> unPlaced, List<ApInfo> newFixedAp)
        {
            // The lists and table are stored by reference, so later changes made by the caller
            // show through this object.
            result_ = result;
            replacedActionPoints_ = replaced;
            unReplacedUniqIdList_ = unReplacedUniqId;
            newPlacedActionPoints_ = newPlaced;
            unPlacedActionPoints_ = unPlaced;
            newFixedActionPoints_ = newFixedAp;
        }


        /// <summary>
        /// 設置に成功したAPの設置ID、設置座標の2項で構成されたリスト
        /// </summary>
        public Dictionary<int,Location> UniqIdLocationTable()
        {
            // Dictionary.Add throws if the same unique id appears twice across the replaced and
            // newly placed lists.
            var result = new Dictionary<int, Location>();
            foreach (var ap in replacedActionPoints_)
            {
                result.Add(ap.apUniqId_, ap.location_);
            }
            foreach (var ap in newPlacedActionPoints_)
            {
                result.Add(ap.apUniqId_, ap.location_);
            }
            return result;
        }

        /// <summary>
        /// 未設置だったAPの設置IDリスト
        /// </summary>
        public IEnumerable<int> UnPlacedActionPoints()
        {
            // Yields the ids that failed replacement first, then every id still left in the
            // unplaced table, across all of its keys.
            foreach (var unReplaced in unReplacedUniqIdList_)
            {
                yield return unReplaced;
            }
            foreach (var id in unPlacedActionPoints_)
            {
                foreach (var i in id.Value)
                {
                    yield return i;
                }
            }
        }
    }

    public static List<ApInfo> PickupActionPoints(
            PlayableRegion region,
            CandidatePointDataSet data,
            ActionPointMasterData[] actionPoints,
            PickApOption option, HeatMapData heatMap
            )
    {
        // apList keeps the input order; the fixed APs are appended after it, so their location
        // counts are included in placedNum below.
        var apList =
            actionPoints.Select(a => new ApInfo(a)).ToList();

        var centerAp = apList.FirstOrDefault(a => a.MasterData.attribute_ == MapActionPointAttribute.Center);
        // Filter is called even when there is no center AP; the flag tells it whether a center
        // point is wanted.
        var center = data.Filter(option, region.Center, centerAp != null);


        apList.AddRange(CreateFixedAp(data));
        if (centerAp != null)
        {
            centerAp.AddLocation(center);
        }

        // The first pass always uses a 2x2 grid; option.SplitSize is only applied for the
        // multi-map-reward pass.
        var apRegion = new ApRegion(region, new Point<int>(2, 2),
            data.CandidatePoints,
            heatMap
            );

        var mustPutAps =
            apList.Where(a => a.MasterData.IsNeedMissionEnable).ToArray();
        // Returns null if no cell could take every must-put AP. Locations already added to the
        // ApInfo objects are not cleared.
        if (!apRegion.PickAllOver(mustPutAps, option.SqrNeedApIntervalMeter))
        {
            return null;
        }

        var multiMapRewardAps =
            apList.Where(a => a.MasterData.attribute_ == MapActionPointAttribute.MultiMapReward);
        if (multiMapRewardAps.HasAny())
        {
            // Rebuilds the grid from the candidates still unused, so points taken by the must-put
            // pass stay excluded.
            apRegion.ReSplitSubRegions(region, option.SplitSize);
            apRegion.PickEqually(multiMapRewardAps);
        }

        var others =
            apList.Where(a => a.MasterData.attribute_ == MapActionPointAttribute.None).ToList();
        // The remaining budget is MaxApNum minus everything placed so far. For example, a maximum
        // of 20 with 7 already placed leaves 13 for the None-attribute APs.
        var placedNum = apList.Sum(a => a.PlacedNum);
        apRegion.PickNonEssentialAp(others, option.MaxApNum - placedNum);

        return apList;
    }



    /// <summary>
    /// Apの再抽選処理
    /// </summary>
    static bool Repickup(ApRegion region,
        ref Dictionary<ActionPointMasterData, List<int>> apIdList,
        ref List<ApNode> success,
        ref List<int> failedUniqIdList)
    {
        // Handles one master entry per loop. Fully placed entries are removed from the dictionary,
        // and a partial placement stops the loop. For example, with ids [11,12,13] and two
        // locations returned, 11 and 12 are paired with those locations, the list shrinks to [13],
        // and 13 is reported as failed.
        while (apIdList.Any())
        {
            var ap = apIdList.Keys.First();
            var list = apIdList[ap];
            var num = list.Count;

            var placedLocs = region.PickEqually(ap, num);
            // Ids are paired with locations by position, so the first placedLocs.Count ids of the
            // list are the ones that count as replaced.
            success.AddRange(Enumerable.Range(0, placedLocs.Count)
                .Select(i => new ApNode(list[i], placedLocs[i])));

            if (placedLocs.Count < num)
            {
                // The List<int> is shared with whatever dictionary the caller built it from, so
                // this trim is visible through the caller's tables as well.
                list.RemoveRange(0, placedLocs.Count);
                break;
            }
            else
            {
                //設置し終えたAPをリストから外す
                apIdList.Remove(ap);
            }
        }
        // Everything still in the dictionary gets moved to the failure list. This covers the
        // remainder of the partial entry and every entry the loop never reached.
        foreach (var list in apIdList.Values)
        {
            foreach (var i in list)
            {
                failedUniqIdList.Add(i);
            }
        }
        // Success means the failure list is empty. That includes ids the caller may already have
        // put in it.
        return failedUniqIdList.IsNullOrEmpty();
    }


    /// <summary>
    /// Apの再抽選処理
    /// </summary>
    public static PickupResultInfo RePickupActionPoints(PlayableRegion after,
        CandidatePointDataSet data,
        PickApOption option, HeatMapData heatMap,
        Dictionary<ActionPointMasterData, List<int>> remainActionPoints,
        Dictionary<ActionPointMasterData, List<int>> unPlacedUniqIdTable)
    {
        //成功したAPリスト
        var success = new List<ApNode>();

        // The center AP is not re-picked through the grid. Its first unique id gets the filtered
        // center location directly.
        var centerAp = remainActionPoints.FirstValueOrDefault(a => a.Key.attribute_ == MapActionPointAttribute.Center);
        var center = data.Filter(option, after.Center, centerAp.HasAny());
        if (centerAp.HasAny())
        {
            success.Add(new ApNode(centerAp[0], center));
        }

        // Fixed APs are rebuilt from the data set and passed through unchanged in every result.
        var fixedActionPoints = CreateFixedAp(data);

        var candidatePoints = data.CandidatePoints;

        var apRegion = new ApRegion(after, new Point<int>(2, 2),
            candidatePoints,
            heatMap
            );


        //再出現対象APデータ
        var pickList = remainActionPoints
            .Where(a => a.Key.IsNeedMissionEnable)
            .ToDictionary(x => x.Key, x => x.Value);
        // ToDictionary copies only references, so the id lists in pickList are the same objects
        // held by remainActionPoints.
        var pickFaildList = new List<int>();

        if (!Repickup(apRegion, ref pickList, ref success, ref pickFaildList))
        {
            // When must-put placement fails, the result is Failed. The failed ids are the must-put
            // ids left over, plus every id of each AP that is not must-put, none of which gets a
            // new location.
            var tmp = new List<int>(pickFaildList);
            foreach (var pick in remainActionPoints.Where(a => !a.Key.IsNeedMissionEnable))
            {
                //絶対設置AP以外は全て置き換え失敗として扱う
                tmp.AddRange(pick.Value);
            }
            return new PickupResultInfo(
                PickupResult.Failed, success, tmp, new List<ApNode>(), unPlacedUniqIdTable, fixedActionPoints
                );
        }

        { //絶対設置AP以外の置き換え処理

            // otherQuery is lazy and gets enumerated again below, so it reads the id lists after
            // Repickup has trimmed them.
            var otherQuery = remainActionPoints
                .Where(a => a.Key.attribute_ == MapActionPointAttribute.None);
            var others = otherQuery
                .ToDictionary(x => x.Key, x => x.Value);
            var pickOtherFailed = new List<int>();

            if (!Repickup(apRegion, ref others, ref success, ref pickOtherFailed))
            {
                // Only ids that Repickup reported as failed are listed; ids placed before the
                // failure stay in success.
                var tmp = new List<int>();
                foreach (var other in otherQuery)
                {
                    //失敗一覧に在る物のみを追加する
                    tmp.AddRange(other.Value.Where(p => pickOtherFailed.Contains(p)));
                }
                return new PickupResultInfo(
                    PickupResult.OnlyMustApSuccess, success, tmp, new List<ApNode>(), unPlacedUniqIdTable, fixedActionPoints
                    );
            }
        }

        //置き換えが成功したのでこれ以降はいかなる場合も成功
        var newPlacedAp = new List<ApNode>();
        // Remaining APs are placed only after both replacement passes succeed. Their failure does
        // not change the Success result.
        if (unPlacedUniqIdTable.Any())
        {
            var pickFailed = new List<int>(); //余りAPの置き換えは成功または失敗
            {//余ったApを設置
                // unPlacedUniqIdTable is changed in place: entries that were fully placed are
                // removed and partial lists are trimmed.
                Repickup(apRegion, ref unPlacedUniqIdTable, ref newPlacedAp, ref pickFailed);
                //余りAPで置き換えに失敗したモノ以外を設置不能一覧から外す
                foreach (var tmp in unPlacedUniqIdTable.Values)
                {
                    // After this, the table holds only ids that are still without a location. It
                    // is returned as unPlacedActionPoints_.
                    tmp.RemoveAll(
                        id => newPlacedAp.Any(a => a.apUniqId_ == id)
                        );
                }
            }
        }

        return new PickupResultInfo(
            PickupResult.Success, success, new List<int>(), newPlacedAp, unPlacedUniqIdTable, fixedActionPoints
            );
    }

    /// <summary>
    /// Collects the locations chosen for one master entry. PlacedNum is the number of locations,
    /// and UnPlacedNum is set only by PickNonEssentialAp when the budget was not met.
    /// </summary>
    public class ApInfo
    {
        public ApInfo(ActionPointMasterData data)
        {
            MasterData = data;
            Locations = new List<Location>();
        }

        public ActionPointMasterData MasterData { get; private set; }
        public List<Location> Locations { get; private set; }

        //設置数
        public int PlacedNum
        {
            get
            {
                return Locations.Count();
            }
        }
        //未設置数
        public int UnPlacedNum { get; private set; }

        public void AddLocation(Location location)
        {
            Locations.Add(location);
        }

        public void AddLocations(List<Location> locations)
        {
            Locations.AddRange(locations);
        }
        public void SetUnPlacedNum(int num)
        {
            UnPlacedNum = num;
        }
    }

    /// <summary>
    /// Distance is the offset vector from the region center, and Maginitude is its length.
    /// Appear-distance limits are checked against Maginitude, and spacing is checked against
    /// differences between Distance vectors.
    /// </summary>
    public class CandidateNode
    {
        public CandidateNode(Location location, PlayableRegion region, int weight)
        {
            LatLon = location;
            Weight = weight;
            Distance = region.Center.DistanceToLocation(LatLon);
            Maginitude = Distance.magnitude;
        }

        public float Maginitude { get; private set; }
        public Vector2 Distance { get; private set; }
        public Location LatLon { get; private set; }
        public int Weight { get; private set; }
        /// <summary>
        /// Lets callers test a node with `!node` for null, as PickAllOver does.
        /// </summary>
        public static implicit operator bool(CandidateNode node)
        {
            return node != null;
        }
    }

    /// <summary>
    /// 再設置Apのペア
    /// </summary>
    public class ApNode
    {
        public readonly int apUniqId_;
        public readonly Location location_;
        public ApNode(int apUniqId, Location location)
        {
            apUniqId_ = apUniqId;
            location_ = location;
        }
    }

    /// <summary>
    /// Ap再設置の緯度経度決定処理
    /// </summary>
    private class ApRegion
    {
        // 分割したエリア
        SubRegion[] subRegions_;

        /// <summary>
        /// ユーザ行動履歴に基づく墓石出現率操作に伴う引数変更
        /// </summary>
        public ApRegion(PlayableRegion region, Point<int> splitSize, List<Location> candidatePoints, HeatMapData heatMap)
        {
            // Keeps only candidates inside the region whose heat-map weight is positive. A weight
            // of zero or less removes the location from every pass.
            var locations = candidatePoints
                .Where(c => region.Contain(c))
                .Select(c => new CandidateNode(c, region, heatMap.GetWeightOrDefault(c)))
                .Where(p => p.Weight > 0);
            subRegions_ = SplitSubRegions(region, splitSize, locations);
        }

        /// <summary>
        /// AP設置座標を均等に再抽選できるよう、マップを再分割する
        /// </summary>
        public void ReSplitSubRegions(PlayableRegion region, Point<int> splitSize)
        {
            // Regroups only the nodes still held by the cells, so candidates already used are not
            // offered again.
            subRegions_ = SplitSubRegions(region, splitSize, subRegions_.SelectMany(s => s.Candidates));
        }

        private SubRegion[] SplitSubRegions(PlayableRegion region, Point<int> splitSize, IEnumerable<CandidateNode> candidates)
        {
            // Cells are stored row-major, so cell (x,y) is at index y*splitSize.x_ + x. On a 2x2
            // grid, cell (1,1) is at index 3.
            var result = Enumerable.Range(0, splitSize.x_ * splitSize.y_).Select(_ => new SubRegion()).ToArray();
            foreach (var loc in candidates)
            {
                //候補座標の緯度経度を元に、割り当てるマップのインデックスを特定する
                var index = Vector2.Scale(region.GetNormalizedPosition(loc.LatLon).ToVector2(), splitSize.ToVector2()).ToPoint();
                // A normalized position that scales to splitSize or more, or to below zero, gives
                // no valid cell, and the candidate is skipped.
                if (index.x_ < 0 || index.x_ >= splitSize.x_
                    || index.y_ < 0 || index.y_ >= splitSize.y_)
                {//マップをはみ出すと配列外参照で落ちるので
                    continue;
                }
                result[index.y_ * splitSize.x_ + index.x_].Add(loc);
            }
            foreach (var item in result)
            {//割先マップ内のAP設置候補座標リストをシャッフルし、再抽選の時ランダムにAPを設置できるように
                item.Randomize();
            }
            return result;
        }

        /// <summary>
        /// Apを絶対的単一設置する
        /// ※地図上に平均的に配置させるために
        /// </summary>
        /// <param name="apList">絶対設置の墓石のリスト</param>
        /// <param name="sqrNeedApIntervalMeter">絶対設置墓石の間隔</param>
        /// <returns>成功すればtrue</returns>
        public bool PickAllOver(ApInfo[] apList, int sqrNeedApIntervalMeter)
        {
            // The result is true if at least one cell took every must-put AP. Cells that fail
            // partway keep the locations they had already placed.
            bool okFlag = false;

            // This one list is shared by all cells, so the spacing rule applies across cell
            // borders, not just inside a cell.
            var offLimitsPoints = new List<CandidateNode>();

            foreach (var tmp in subRegions_.Select((v, i) => new { v, i }))
            {
                var tmpRet = PickAllOver(tmp.v, apList, offLimitsPoints, sqrNeedApIntervalMeter);
                okFlag |= tmpRet;
            }

            CHECK_INTERVAL_METER(offLimitsPoints, sqrNeedApIntervalMeter);

            return okFlag;
        }


        //サブリージョンを順に巡り、APを均等に設置する
        public List<Location> PickEqually(ActionPointMasterData ap, int num, HashSet<int> placedSubRegionIndex = null)
        {
            // Shuffles the cells by giving each one a random sort key. Without a shuffle, the same
            // cells would always get the first picks.
            var subList = subRegions_.OrderBy(a => RandomUtility.ThreadSafeRange(0, 100)).ToList();
            if (placedSubRegionIndex != null)
            {
                placedSubRegionIndex.Clear();
            }

            var nextIndex = 0;
            var apInfo = new ApInfo(ap);
            // Round-robin over the shuffled cells. A cell that cannot give a candidate is dropped
            // and the index wraps. For example, four productive cells and num 6 give cells
            // 0,1,2,3,0,1; the loop ends when num reaches zero or no cells are left.
            while (num > 0 && subList.Any())
            {
                var divided = subList[nextIndex];
                if (PickAp(divided, apInfo))
                {
                    nextIndex = (nextIndex + 1) % subList.Count();
                    num--;
                    if (placedSubRegionIndex != null)
                    {
                        placedSubRegionIndex.Add(nextIndex);
                    }
                    continue;
                }
                subList.RemoveAt(nextIndex);
                if (subList.Count > 0)
                {
                    nextIndex %= subList.Count();
                }
            }

            // The temporary ApInfo only collects locations. The caller gets back a count that may
            // be less than num.
            return apInfo.Locations;
        }

        /// <summary>
        /// 複数のAPを均等に設置する
        /// </summary>
        /// <returns>過半数のサブリージョンに設置できればtrue</returns>
        public bool PickEqually(IEnumerable<ApInfo> apList)
        {
            // The inner call clears this set each time, so each check only sees the indices
            // recorded for the current AP.
            var nextIndex = new HashSet<int>();
            bool okFlag = true;
            foreach (var ap in apList)
            {
                var tmp = PickEqually(ap.MasterData, ap.MasterData.Num, nextIndex);
                ap.AddLocations(tmp);
                // Each AP must leave more than half the cells recorded; with four cells, three are
                // needed.
                okFlag &= nextIndex.Count() > subRegions_.Count() / 2;
            }
            return okFlag;
        }



        /// <summary>
        /// サブリージョン内に絶対設置APを配置する
        /// </summary>
        /// <param name="subRegion">グリッド単位に分けられたAP配置候補点</param>
        /// <param name="apList">リスト</param>
        /// <returns>位置を確定できたらtrue</returns>
        private bool PickAllOver(SubRegion subRegion, ApInfo[] apList, List<CandidateNode> offLimitsPoints, int offLimitSqrMeter)
        {
            foreach (var ap in apList)
            {
                // Each must-put AP is placed Num times in this cell. Each location chosen is added
                // to the shared off-limits list before the next pick.
                for (int i = 0; i < ap.MasterData.Num; i++)
                {
                    var node = PickAp(subRegion, ap, offLimitsPoints, offLimitSqrMeter);
                    if (!node)
                    {
                        return false;
                    }
                    offLimitsPoints.Add(node);
                }
            }
            return true;
        }

        /// <summary>
        /// Passing no off-limits list, or a non-positive distance, turns the spacing filter off in
        /// Pop.
        /// </summary>
        private CandidateNode PickAp(SubRegion subRegion, ApInfo ap, List<CandidateNode> offLimitsPoints = null, int offLimitSqrMeter = -1)
        {
            CandidateNode node;
            if (!subRegion.Pop(ap.MasterData, out node, offLimitsPoints, offLimitSqrMeter))
            {
                return null;
            }
            ap.AddLocation(node.LatLon);
            return node;
        }


        //apListをmaxに達するまで補充していく
        public bool PickNonEssentialAp(List<ApInfo> apList, int maxNum)
        {
            // With no APs to place, success depends only on whether the budget was already zero or
            // less.
            if (apList.Count == 0)
            {
                return maxNum <= 0;
            }
            var freeRegion = new SubRegion();
            foreach (var region in subRegions_)
            {//分割されたリージョンを一つにまとめる
                freeRegion.AddRange(region.Candidates);
            }
            freeRegion.Randomize();
            // Replaces the grid with the single merged cell, so any later ApRegion call on this
            // object works on one pool.
            subRegions_ = new SubRegion[] { freeRegion };
            int count = 0;
            // Each AP's master Num is its dice weight, and the index rolled is used to pick the
            // entry in apList.
            var diceArray = apList.Select(a => a.MasterData.Num).ToArray();
            while (count < maxNum && freeRegion.Candidates.HasAny())
            {
                var index = RandomUtility.ThreadSafeDiceToss(diceArray);
                // Stops at the first failed pick; the loop condition also stops when the merged
                // pool runs out.
                if (!PickAp(freeRegion, apList[index]) )
                {
                    break;
                }
                count++;
            }
            if (maxNum > count)
            {
                // The second dice overload splits the shortfall: each element's position is an
                // apList index, and its value becomes that AP's unplaced count.
                var list = RandomUtility.ThreadSafeDiceToss(maxNum - count, diceArray).Select((v, i) => new { i, v });
                foreach (var n in list)
                {
                    apList[n.i].SetUnPlacedNum(n.v);
                }
            }
            return count >= maxNum;
        }

        /// <summary>
        /// オフリミット距離判定の検証用
        /// </summary>
        static void CHECK_INTERVAL_METER(List<CandidateNode> nodes, float sqrIntervalMeter)
        {
        }
    }

    /// <summary>
    /// 再分割された一領域
    /// </summary>
    private class SubRegion
    {
        public SubRegion()
        {
            Candidates = new List<CandidateNode>();
        }

        public List<CandidateNode> Candidates { get; private set; }

        public void Add(CandidateNode node)
        {
            Candidates.Add(node);
        }

        public void AddRange(List<CandidateNode> nodes)
        {
            Candidates.AddRange(nodes);
        }

        /// <summary>
        /// 出現距離の条件に合う候補点を先頭から取り出す
        /// 該当が無ければ出現距離の中間に最も近い候補点を取り出す
        /// </summary>
        public bool Pop(ActionPointMasterData ap, out CandidateNode node,
            List<CandidateNode> offLimitsPoints = null, int offLimitSqrMeter = -1)

        {

            // With no spacing filter, this is the live Candidates list. With the filter, it is a
            // filtered copy, and the pick is removed from the original.
            var newCandidates = Candidates;
            if (offLimitsPoints != null && offLimitSqrMeter > 0)
            {
                // Compares squared distance between center offsets with the squared limit, which
                // avoids a square root. A limit of 2500 means 50 m.
                newCandidates = newCandidates
                    .Where(x => !offLimitsPoints.Any(p => (p.Distance - x.Distance).sqrMagnitude < offLimitSqrMeter))
                    .ToList();
            }

            // A bound that is zero or less is ignored, so an AP with no limits takes the first
            // candidate in the current order.
            node = newCandidates
                .FirstOrDefault(c => (ap.minAppearDistance_ <= 0 || c.Maginitude >= ap.minAppearDistance_)
                    && (ap.maxAppearDistance_ <= 0 || c.Maginitude <= ap.maxAppearDistance_));

            if (node == null && newCandidates.HasAny())
            {
                //出現距離が指定されてるが該当座標が無かった、中間距離の候補地であてがう
                int meanMagnitude = (ap.minAppearDistance_ + ap.maxAppearDistance_) / 2;
                // Fallback to the candidate closest to the middle of the range. The mean uses
                // integer division: with min 100 and max 300 the mean is 200, so a candidate at
                // 180 wins over one at 250.
                node = newCandidates.FindMin(c => Mathf.Abs(c.Maginitude - meanMagnitude));
            }

            if (node != null)
            {
                Candidates.Remove(node);
            }

            return node != null;
        }

        public void Randomize()
        {
            // The keys given are the negated heat-map weight and a new random value for each
            // candidate. That order decides which candidate Pop takes first.
            Candidates.Sort2(a => -a.Weight, a => RandomUtility.ThreadSafeRange(0, 100000));
        }
    }

    /// <summary>
    /// 墓石の箇所決め処理の設定値用データ
    /// </summary>
    public class PickApOption
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PickApOption(QuestGameData game, MapParameterMasterData param)
        {
            //設置するAPの上限
            MaxApNum = game.QuestData.MasterData.maxApNum_;

            //地図の分割数
            var divideNum = game.QuestData.GetMapSplitSize();
            // The grid is square, and both sides use the quest's split size.
            SplitSize = new Point<int>(divideNum, divideNum);

            //絶対設置のAPを設置する際のオフリミット（距離の２乗
            SqrNeedApIntervalMeter = param.NeedApIntervalMeter * param.NeedApIntervalMeter;
            //ランダム設置のAPを設置する際のオフリミット（距離の２乗
            var ApIntervalMeter = game.QuestData.MasterData.GetApIntervalMeterOrDefault(param.ApIntervalMeter);
            // A quest-level interval takes the place of the map parameter when it exists; the
            // value is stored squared.
            SqrApIntervalMeter = ApIntervalMeter * ApIntervalMeter;
            //画面上のレーダーの距離
            RaderRadius = param.RaderRadius;
            //指定されていない墓石の中心物を指定の座標より何メートル離れた位置に表示するか
            FixedCentralApIntervalMeter = param.FixedCentralApIntervalMeter;

            QuestId = game.QuestData.MasterData.id_;
        }
        public int MaxApNum { get; private set; }
        public Point<int> SplitSize { get; private set; }
        public int SqrNeedApIntervalMeter { get; private set; }
        public int SqrApIntervalMeter { get; private set; }
        public int QuestId { get; private set; }
        public int RaderRadius { get; private set; }
        public int FixedCentralApIntervalMeter { get; private set; }
    }
}
