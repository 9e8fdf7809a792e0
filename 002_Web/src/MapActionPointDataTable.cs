/*
 * Keeps the map's action point data keyed by unique id, building entries from master data or
 * rebuilding them from a cached snapshot. New ids come from the base table's stride/offset
 * counter, except a replacement point, which takes its predecessor's id plus one. Restore rebuilds
 * the table and the id counter from the cache. RestoreByHost adds only the placed points that are
 * missing and reports which current ids the cache lacks, leaving their removal to the caller.
 */
using System.Linq;
using System.Collections.Generic;

public class MapActionPointDataTable : MapUniqIdDataTable<MapApData>
{
    public MapActionPointDataTable(int stride, int offset)
            : base(stride, offset) { }

    /// <summary>
    /// ActionPointMasterData で示されるアクションポイントのデータをActionPointMasterData に基づいて生成する
    /// </summary>
    public MapApData NewApPair(ActionPointMasterData master)
    {
        // Takes the next id from the shared counter, which then advances by Stride, and starts
        // with no variable id (-1) and no location.
        return NewApPair(CalcNextUniqId(), master, -1, Location.null_);
    }
    /// <summary>
    /// 次に配置されるアクションポイントのデータを生成する。存在しなければnull。
    /// </summary>
    public MapApData NewNextApPair(MapApData data, QuestGameData game)
    {
        if (data == null) return null;
        // The replacement master is looked up before the checks below; a null master ends the
        // method with null, just like an unplaced source or one with no replacement point.
        var nextApMaster = game.QuestData.GetOrLoadActionPointMasterData(data.master_.replaceActionPointId_);
        if (!data.IsPlaced || !data.master_.HasReplaceAp || nextApMaster == null) return null;
        // The new id is the source id plus one rather than one from the counter, so NextUniqId
        // does not advance here.
        var result = NewApPair(data.UniqId + 1, nextApMaster, -1, Location.null_);
        return result;
    }
    MapApData NewApPair(int uniqId, ActionPointMasterData master, int variableId, Location location)
    {
        var apData = new MapApData(uniqId, master, variableId, location);
        // Dictionary.Add throws if the id is already in the table, so every caller must pass an id
        // that is not in use.
        Table.Add(apData.UniqId, apData);
        return apData;
    }
    public MapApData NewApFromHostPlayer(int uniqId, ActionPointMasterData master, int variableId, Location location)
    {
        return RestorePlacedAp(uniqId, master, variableId, location);
    }
    MapApData RestorePlacedAp(int uniqId, ActionPointMasterData master, int variableId, Location location)
    {
        return NewApPair(uniqId, master, variableId, location);
    }

    MapApData RestoreUnplacedAp(int uniqId, ActionPointMasterData master, int variableId)
    {
        return RestorePlacedAp(uniqId, master, variableId, Location.null_);
    }

    public void Restore(
            MapActionPointTableCacheData cache,
            MapActionVariableTable variableTable,
            IEnumerable<ActionPointMasterData> masterList
    )
    {
        foreach (var info in cache.ActionPointInfos)
        {
            // A cache entry whose master id is not in masterList is skipped, together with all of
            // its points.
            var master = masterList.FirstOrDefault(m => m.id_ == info.ActionPointId);
            if (master == null) continue;

            foreach (var placed in info.PlacedAp)
            {
                MapActionVariable variable = variableTable.Datas.FirstOrDefault(
                        x => x.ActionPointUniqueIDs.Contains(placed.UniqId)
                );
                RestorePlacedAp(placed.UniqId, master, variable.UniqId, placed.Location.ToLocation());
            }

            foreach (var unplaced in info.UnPlacedApIds)
            {
                MapActionVariable variable = variableTable.Datas.FirstOrDefault(
                        x => x.ActionPointUniqueIDs.Contains(unplaced)
                );

                // An unplaced point is recreated only when no variable refers to it or its
                // variable is judged not finished; finished ones are dropped.
                bool isFinished = variable != null && ActionPointJudge.IsFinished(SingletonBehaviour<MapBody>.Instance.GameData, variable, master);

                if (!isFinished)
                {
                    RestoreUnplacedAp(unplaced, master, variable.N(-1, v => v.UniqId));
                }
            }
        }

        // The cached counter is rounded up to this table's stride slot, e.g. stride 4, offset 1
        // and cached 6 give 9.
        RestoreNextUniqId(cache.NextUniqId);
    }

    public void RestoreByHost(
            MapActionPointTableCacheData cache,
            MapActionVariableTable variableTable,
            QuestData questData,
            out List<MapApData> added,
            out List<int> removed)
    {
        // ToList takes the ids now, before RestorePlacedAp adds to the table below, so the result
        // holds only ids present before this call.
        removed = Keys.Where(id => !cache.ContainsAp(id)).ToList();
        added = new List<MapApData>();

        foreach (var info in cache.ActionPointInfos)
        {
            var master = questData.GetOrLoadActionPointMasterData(info.ActionPointId);
            if (master == null) continue;
            foreach (var placed in info.PlacedAp)
            {
                // Points already in the table are left as they are, and unplaced points in the
                // cache are not looked at here.
                if (Exist(placed.UniqId)) continue;
                MapActionVariable variable = variableTable.Datas.FirstOrDefault(
                        x => x.ActionPointUniqueIDs.Contains(placed.UniqId)
                );
                var ap = RestorePlacedAp(placed.UniqId, master, variable.UniqId, placed.Location.ToLocation());
                added.Add(ap);
            }
        }
    }
}
