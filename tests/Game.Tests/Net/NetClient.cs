/*
 * Wraps the networking library's static API in instance calls, so a test in another load context
 * can drive it through dynamic calls, while NetProbe records each library callback and RPC as a
 * string in its Events list. The constructor points the library at the given port and keeps a
 * NetProbe alive across level loads. Connect must come before InstantiateProbe, because Connect
 * places the "Probe" template in the prefab cache that Instantiate looks up by name. The view
 * helpers find views by id on this client, so a view has to have arrived before they are used.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlneTec;
using App.Serialization;
using PelnoTia;
using UnityEngine;

/// <summary>
/// One networking client as the game runs it, driven by a test inside its own load context
/// (IsolatedClient), so each client has its own library, transport and engine state.
/// </summary>
public class NetClient
{
    private readonly NetProbe listener_;

    public NetClient(int port)
    {
        // The settings go into a static, which stays separate per client only because each
        // NetClient lives in its own load context.
        ServerSettings settings = ScriptableObject.CreateInstance<ServerSettings>();
        settings.SelfServerPort = port;
        NormerelNetworkSettings.NormerelServerSettings = settings;
        // Survives level loads through DontDestroyOnLoad, so Events keeps its entries when a test
        // calls LoadLevel while in a room.
        listener_ = new GameObject("listener").AddComponent<NetProbe>();
        Object.DontDestroyOnLoad(listener_);
    }

    public void LoadLevel(string name) { NormerelNetwork.LoadLevel(name); }

    /// <summary>
    /// Returns the probe's own list, so a caller holding it sees entries that arrive on later
    /// steps.
    /// </summary>
    public List<string> Events { get { return listener_.Events; } }

    /// <summary>
    /// Callbacks and RPCs only arrive while the engine is stepped, which is why the tests pump this
    /// between checks.
    /// </summary>
    public void Step() { EngineLoop.Step(); }

    /// <summary>
    /// Connects, then puts up the "Probe" prefab (a NormerelView that streams its transform and
    /// a NetProbe), as Resources would hold it; after the connect, which numbers scene views.
    /// </summary>
    public bool Connect(string playerName)
    {
        NormerelNetwork.playerName = playerName;
        // The tests assert this is true and then wait for OnConnectedToServer in Events before
        // going on.
        bool connecting = NormerelNetwork.ConnectServer("test-1");
        GameObject template = new GameObject("Probe");
        NormerelView templateView = template.AddComponent<NormerelView>();
        templateView.synchronization = ViewSynchronization.UnreliableOnChange;
        templateView.onSerializeTransformOption = OnSerializeTransform.PositionAndRotation;
        templateView.compressedStream = CompressedStream.DeltaCompressed;
        // A prefab asset never wakes; setting a view id on an awake view would register it.
        templateView.didAwaked = false;
        template.AddComponent<NetProbe>();
        // InstantiateProbe passes this same name to NormerelNetwork.Instantiate.
        NormerelNetwork.PrefabCache["Probe"] = template;
        return connecting;
    }

    public bool JoinLobby() { return NormerelNetwork.JoinLobby(new LobbyInfo("lobby", LobbyKind.Default)); }

    /// <summary>
    /// Each entry reads "name:playerCount", for example "r1:1" for a room holding only its creator.
    /// </summary>
    public string[] RoomNames() { return NormerelNetwork.GetRoomData().Select(r => r.name + ":" + r.playerCount).ToArray(); }

    public bool CreateRoom(string name)
    {
        RoomSettings settings = new RoomSettings();
        settings.maxPlayers = 4;
        settings.roomParameters["questId"] = 7;
        // questId is listed as a lobby parameter, so random-join filters can test it: "questId =
        // 7" matches this room and "questId = 8" does not.
        settings.lobbyParameters = new string[] { "questId" };
        // No lobby, as the game creates its rooms: the room goes into the lobby its creator is in.
        return NormerelNetwork.CreateRoom(name, settings, null);
    }

    public bool JoinRoom(string name) { return NormerelNetwork.JoinRoom(name); }

    public bool JoinRandomRoom(string filter)
    {
        return NormerelNetwork.JoinRandomRoom(null, 4, PelnoTia.Definitions.MatchmakingMode.FillRoom, new LobbyInfo("lobby", LobbyKind.Default), filter);
    }

    public bool LeaveRoom() { return NormerelNetwork.LeaveRoom(); }

    public void Disconnect() { NormerelNetwork.DisconnectServer(); }

    public bool InRoom { get { return NormerelNetwork.inRoom; } }

    public bool IsConnected { get { return NormerelNetwork.isConnect; } }

    public bool IsHost { get { return NormerelNetwork.isHost; } }

    public int PlayerId { get { return NormerelNetwork.player.ID; } }

    /// <summary>
    /// Null while not in a room.
    /// </summary>
    public string RoomName { get { return NormerelNetwork.room == null ? null : NormerelNetwork.room.name; } }

    public int[] OtherPlayerIds { get { return NormerelNetwork.otherPlayersList.Select(p => p.ID).ToArray(); } }

    /// <summary>
    /// Instantiates the "Probe" prefab and returns its view id.
    /// </summary>
    public int InstantiateProbe(float x, float y, float z)
    {
        // The instantiation data carries "made-by" and the creator's id; another client's ViewInfo
        // shows it as "made-by,<id>". A null result gives 0, which the tests read as failure.
        GameObject instance = NormerelNetwork.Instantiate("Probe", new Vector3(x, y, z), Quaternion.identity, 0, new object[] { "made-by", PlayerId });
        return instance == null ? 0 : instance.GetComponent<NormerelView>().viewID;
    }

    /// <summary>
    /// HasView relies on this being null for an unknown id; the helpers below assume the view
    /// exists.
    /// </summary>
    private NormerelView View(int viewId) { return NormerelView.Find(viewId); }

    public bool HasView(int viewId) { return View(viewId) != null; }

    public string ViewInfo(int viewId)
    {
        NormerelView view = View(viewId);
        // Reads "ownerId isMine data", for example "3 False made-by,3" on the client that did not
        // create the view.
        return view.ownerId + " " + view.isMine + " " + string.Join(",", view.instantiationData ?? new object[0]);
    }

    public float[] ViewPosition(int viewId)
    {
        Vector3 position = View(viewId).transform.position;
        return new float[] { position.x, position.y, position.z };
    }

    public void MoveView(int viewId, float x, float y, float z) { View(viewId).transform.position = new Vector3(x, y, z); }

    /// <summary>
    /// Only the y rotation is set; ViewTurn reads it back as eulerAngles.y, so 90 comes back near
    /// 90.
    /// </summary>
    public void TurnView(int viewId, float degrees) { View(viewId).transform.rotation = Quaternion.Euler(0f, degrees, 0f); }

    public float ViewTurn(int viewId) { return View(viewId).transform.rotation.eulerAngles.y; }

    public List<string> ViewEvents(int viewId) { return View(viewId).GetComponent<NetProbe>().Events; }

    /// <summary>
    /// Calls Hello on the view with an int, a string, a vector, an array and a table.
    /// </summary>
    public void Hello(int viewId, string target, int number)
    {
        Hashtable table = new Hashtable();
        table["key"] = "value";
        table[(byte)3] = 4.5f;
        // One argument of each kind the RPC must carry; the table has both a string key and a byte
        // key.
        object[] arguments = new object[] { number, "text", new Vector3(1, 2, 3), new int[] { 5, 6 }, table };
        // "player:N" sends only to player N; any other target must name a NormerelTargets member
        // such as "All" or "Others", or Enum.Parse throws.
        if (target.StartsWith("player:"))
        {
            // Substring(7) drops the "player:" prefix and leaves the player id.
            View(viewId).RpcSecure("Hello", NormerelPlayer.Find(int.Parse(target.Substring(7))), true, false, arguments);
        }
        else
        {
            View(viewId).RpcSecure("Hello", (NormerelTargets)System.Enum.Parse(typeof(NormerelTargets), target), true, false, arguments);
        }
    }
}

/// <summary>
/// Records the library's callbacks and the RPCs it receives.
/// </summary>
public class NetProbe : PelnoTia.MonoBehaviour
{
    /// <summary>
    /// Each callback below appends to this list, and nothing ever clears it.
    /// </summary>
    public List<string> Events = new List<string>();

    private void OnConnectedToServer() { Events.Add("OnConnectedToServer"); }
    private void OnJoinedLobby() { Events.Add("OnJoinedLobby"); }
    private void OnReceivedRoomListUpdate() { Events.Add("OnReceivedRoomListUpdate"); }
    private void OnCreatedRoom() { Events.Add("OnCreatedRoom"); }
    private void OnJoinedRoom() { Events.Add("OnJoinedRoom"); }
    private void OnLeftRoom() { Events.Add("OnLeftRoom"); }
    /// <summary>
    /// Only the first element, the code, is recorded, so tests match these events by prefix.
    /// </summary>
    private void OnJoinRoomFailed(object[] codeAndMessage) { Events.Add("OnJoinRoomFailed:" + codeAndMessage[0]); }
    private void OnNormerelRandomJoinFailed(object[] codeAndMessage) { Events.Add("OnNormerelRandomJoinFailed:" + codeAndMessage[0]); }
    private void OnOtherPlayerConnected(NormerelPlayer player) { Events.Add("OnOtherPlayerConnected:" + player.ID + ":" + player.name); }
    private void OnOtherPlayerDisconnected(NormerelPlayer player) { Events.Add("OnOtherPlayerDisconnected:" + player.ID); }
    private void OnHostChanged(NormerelPlayer host) { Events.Add("OnHostChanged:" + host.ID); }
    private void OnDisconnectedFromServer() { Events.Add("OnDisconnectedFromServer"); }
    private void OnConnectToServerFailed(DisconnectCause cause) { Events.Add("OnConnectToServerFailed:" + cause); }
    private void OnConnectionFail(DisconnectCause cause) { Events.Add("OnConnectionFail:" + cause); }
    private void OnNormerelInstantiate(NormerelMessageInfo info) { Events.Add("OnNormerelInstantiate:" + info.view.viewID); }

    /// <summary>
    /// The parameters follow the order of NetClient.Hello's arguments; a call with number 1 records
    /// "Hello:1:text:1,2,3:5,6:value,4.5".
    /// </summary>
    [MunRPC]
    private void Hello(int number, string text, Vector3 vector, int[] array, Hashtable table)
    {
        Events.Add("Hello:" + number + ":" + text + ":" + vector.x + "," + vector.y + "," + vector.z + ":" + string.Join(",", array)
            + ":" + table["key"] + "," + table[(byte)3]);
    }
}
