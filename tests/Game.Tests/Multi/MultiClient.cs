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

    public void JoinLobby(string playerName) { mun_.JoinLobby(playerName); }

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

    /// <summary>Puts up the map with its multi controller and network-instantiates the map operator, as the quest start does.</summary>
    public void StartMap()
    {
        GameObject map = new GameObject("map");
        map.AddComponent<MapBody>();
        new GameObject("MultiController").AddComponent<MapMultiController>().transform.SetParent(map.transform, false);
        operator_ = AlneTec.NormerelNetwork.Instantiate("MapMonobitNetwork", Vector3.zero, Quaternion.identity, 0).GetComponent<MapMultiOperator>();
    }

    public void SendRegion(double latitude, double longitude) { operator_.SendRegion(new GoogleMapAPIv2.Location(latitude, longitude)); }

    /// <summary>The region centres received from the other players.</summary>
    public string[] Regions { get { return MapBody.GetMultiController().Storage.MapRegion.Contents.Select(l => l.latitude_ + "," + l.longitude_).ToArray(); } }
}
