using System.Linq;
using UnityEngine;

/// <summary>
/// One game client's multiplayer classes on the engine stand-in, driven by a test inside its own
/// load context (IsolatedClient, type "MultiClient").
/// </summary>
public class MultiClient
{
    private static readonly GoogleMapAPIv2.Location Here = new GoogleMapAPIv2.Location(35.6909, 139.7003);

    private readonly MenuMunComponent mun_;

    public MultiClient(int port)
    {
        System.Environment.SetEnvironmentVariable("GAME_ROOM_SERVER_PORT", port.ToString());
        mun_ = new GameObject("mun").AddComponent<MenuMunComponent>();
    }

    public void Step() { EngineLoop.Step(); }

    public string Result { get { return mun_.LatestResultId.ToString(); } }

    public void JoinLobby(string playerName)
    {
        LoadUserData.Player.Name = playerName; // the name the save download sets
        mun_.JoinLobby(playerName);
    }

    public void CreateRoom(int questId) { mun_.CreateRoom(null, MenuMunComponent.CreateRoomSettings(Here, questId)); }

    /// <summary>The lobby's room list as the menu keeps it, refreshed first.</summary>
    public string[] RoomNames()
    {
        mun_.SetRoomList();
        return mun_.RoomList.Select(r => r.name).ToArray();
    }

    public void JoinRoom(string roomName) { mun_.JoinRoom(MenuMunComponent.CreateKeyValueFilter(Here, roomName)); }

    public string HostName { get { return mun_.HostData == null ? null : mun_.HostData.name; } }

    public string[] GuestNames { get { return mun_.GuestList.Select(p => p.name).ToArray(); } }

    private MapMultiOperator operator_;

    /// <summary>Puts up the map with its multi controller and runs its Initialize as the quest start (MapBody) does, as quest player playerId.</summary>
    public void StartMap(int playerId)
    {
        LoadUserData.Player.PlayerId = 1000UL + (ulong)playerId; // the unique id the save download sets
        GameObject map = new GameObject("map");
        map.AddComponent<MapBody>();
        MapMultiController controller = new GameObject("MultiController").AddComponent<MapMultiController>();
        controller.transform.SetParent(map.transform, false);
        EngineLoop.Step(); // the controller's Start runs before the quest start calls Initialize
        controller.StartCoroutine(controller.Initialize(playerId, new QuestCharacterData[0]));
        operator_ = controller.GetComponentInChildren<MapMultiOperator>();
    }

    /// <summary>
    /// Puts up the chat log as DontDestroyObjects does before the map starts, without its Initialize: that lays out the
    /// chat dialog from UI prefabs the data does not ship.
    /// </summary>
    public void OpenChat() { new GameObject("TopCanvas").AddComponent<MultiChatLogs>(); }

    /// <summary>Which of the given players' unique ids the chat log has as members, and under which name.</summary>
    public string[] ChatMembers(int[] playerIds)
    {
        MultiChatMemberManager members = (MultiChatMemberManager)typeof(MultiChatLogs).GetField("members_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SingletonBehaviour<MultiChatLogs>.Instance);
        return playerIds.Select(id => (1000 + id).ToString()).Where(n => members.GetMember(n) != null).Select(n => n + "=" + members.GetMember(n).Name).ToArray();
    }

    public void SendRegion(double latitude, double longitude) { operator_.SendRegion(new GoogleMapAPIv2.Location(latitude, longitude)); }

    /// <summary>The region centres received from the other players.</summary>
    public string[] Regions { get { return MapBody.GetMultiController().Storage.MapRegion.Contents.Select(l => l.latitude_ + "," + l.longitude_).ToArray(); } }

    /// <summary>The quest player ids whose player data the map holds.</summary>
    public int[] MapPlayers { get { return MapBody.GetMultiController().Players.Keys.OrderBy(k => k).ToArray(); } }

    private BattleMultiController battle_;
    private StandbyRoomRefer refer_;

    /// <summary>
    /// Joins the standby room of an action point through the host, as MapActionStandbyRoom does; the answer lands in
    /// StandbyResult.
    /// </summary>
    public void JoinStandbyRoom(int apId)
    {
        MapMultiController controller = MapBody.GetMultiController();
        controller.StartCoroutine(controller.SendJoinStandbyRoom(apId, 0, r => StandbyResult = r.ToString()));
    }

    public string StandbyResult { get; private set; }

    /// <summary>Locks the action point for this player, as a map action's start does.</summary>
    public void Lock(int apId) { MapBody.GetMultiController().SendLockApLocalVariableUniqId(apId); }

    /// <summary>The players of the action point's standby room, as the map battle's room refer sees them.</summary>
    public int[] StandbyPlayers(int apId) { return new MapStandbyRoomRefer(MapBody.GetMultiController().PlayerId, apId).GetPlayerIds().ToArray(); }

    /// <summary>
    /// Puts up the battle with its multi controller, initialized as Battle.PlayBattle does: with the map battle's room
    /// refer of the action point's standby room, or without one with the test battles' refer.
    /// </summary>
    public void StartBattle(int playerId, int apId = -1)
    {
        GameObject battle = new GameObject("battle");
        battle.AddComponent<Battle>();
        battle.AddComponent<BattleMultiOperatorHolder>();
        battle_ = new GameObject("MultiController").AddComponent<BattleMultiController>();
        battle_.transform.SetParent(battle.transform, false);
        refer_ = apId < 0 ? new BattleTestStandbyRoomRefer(playerId) : new BattleStandbyRoomRefer(playerId, apId, null);
        battle_.Initialize(refer_);
    }

    /// <summary>Sends this player's turn data and turn end (one enemy's hp) as the chase and turn end phases do.</summary>
    public void SendTurn(int waveNo, int turnNo, int enemyOrder, int enemyHp)
    {
        BattleSendTurnAllyData allies = new BattleSendTurnAllyData { commands_ = new BattleSendTurnAllyData.CommandSet[0] };
        refer_.BattleOperator.SendTurnData(new BattleSendTurnData(battle_.PlayerId, battle_.PlayerName, waveNo, turnNo, allies, new BattleSendTurnEnemyData[0]));
        battle_.SendTurnEndData(new[] { new BattleSendTurnEndEnemyData(enemyOrder, enemyHp) }, BattleInfo.GameState.Progress);
    }

    private BattleMultiRpcRecieveData Storage { get { return SingletonBehaviour<BattleMultiOperatorHolder>.Instance.GetStorage(battle_.RoomId); } }

    /// <summary>The turn data received, as "sender:wave/turn".</summary>
    public string[] Turns { get { return Storage.TurnData.Contents.Select(t => t.Key + ":" + t.Value.data_.waveNo_ + "/" + t.Value.data_.turnNo_).ToArray(); } }

    /// <summary>The turn acks received, as "sender:wave/turn".</summary>
    public string[] TurnAcks { get { return Storage.TurnDataAck.Contents.Select(t => t.Key + ":" + t.Value.data_.waveNo_ + "/" + t.Value.data_.turnNo_).ToArray(); } }

    /// <summary>The turn ends received, as "sender:enemy order=hp".</summary>
    public string[] TurnEnds { get { return Storage.TurnEndData.Contents.SelectMany(t => t.Value.data_.enemies_.Select(e => t.Key + ":" + e.order_ + "=" + e.hp_)).ToArray(); } }
}
