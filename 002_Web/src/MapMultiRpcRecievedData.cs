/// <summary>
/// Bundles the buffers for each kind of data received over multiplayer RPC: map region, mission
/// indices, dynamic action-point spawn results, restore snapshots, restored action-point caches,
/// per-room quiz answers and player data lists. Every buffer is created at construction and exposed
/// only through getters, so callers change contents but never swap a buffer out. Each queue gets 1
/// or -1 as its constructor argument, which MultiRpcDataQueue interprets. Quiz data is the one
/// channel kept per room in MapMultiQuizRpcDataStorage instead of a single queue.
/// </summary>
public class MapMultiRpcRecievedData {
    private MultiRpcDataQueue<Location> mapRegion_ = new MultiRpcDataQueue<Location>(1);
    private MultiRpcDataQueue<int[]> missionIndices_ = new MultiRpcDataQueue<int[]>(-1);
    private MultiRpcDataQueue<MapSendDynamicSpawnActionPointData> dynamicApSpawnResult_ =
            new MultiRpcDataQueue<MapSendDynamicSpawnActionPointData>(1);
    private MultiRpcDataQueue<MapSendResoreData> restoreGameData_ = new MultiRpcDataQueue<MapSendResoreData>(-1);
    private MultiRpcDataQueue<ActionPointCacheData> restoreApData_ = new MultiRpcDataQueue<ActionPointCacheData>(-1);
    private MapMultiQuizRpcDataStorage quizStorages_ = new MapMultiQuizRpcDataStorage();
    private MultiRpcDataQueue<MapMultiMonobitPlayerDataList> mapMonobitPlayerDataList_ =
            new MultiRpcDataQueue<MapMultiMonobitPlayerDataList>(-1);

    public MultiRpcDataQueue<Location> MapRegion
    {
        get
        {
            return mapRegion_;
        }
    }

    public MultiRpcDataQueue<int[]> MissionIndices
    {
        get
        {
            return missionIndices_;
        }
    }

    public MultiRpcDataQueue<MapSendDynamicSpawnActionPointData> DynamicApSpawnResult
    {
        get
        {
            return dynamicApSpawnResult_;
        }
    }

    public MultiRpcDataQueue<MapSendResoreData> RestoreGameData
    {
        get
        {
            return restoreGameData_;
        }
    }

    public MultiRpcDataQueue<ActionPointCacheData> RestoreApData
    {
        get
        {
            return restoreApData_;
        }
    }

    public MapMultiQuizRpcDataStorage QuizStorages
    {
        get
        {
            return quizStorages_;
        }
    }

    public MultiRpcDataQueue<MapMultiMonobitPlayerDataList> MapMonobitPlayerDataList
    {
        get
        {
            return mapMonobitPlayerDataList_;
        }
    }
}
