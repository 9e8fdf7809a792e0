// Stand-in room server of the networking library: plays resolver, proxy/master and room on one 127.0.0.1 port; keeps lobbies, rooms and players in memory and relays RPCs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Serialization;
using mun.STREAM;

public class RoomServer
{
    private const string Address = "127.0.0.1";
    private readonly MrsListener listener_;
    private readonly List<ServerClient> clients_ = new List<ServerClient>();
    private readonly List<ServerRoom> rooms_ = new List<ServerRoom>();
    private readonly Random random_ = new Random();
    private ulong nextProxyUid_ = 1;
    private uint nextMasterUid_ = 1;
    private ulong nextRoomId_ = 1;

    /// <summary>Listens on 127.0.0.1 at port (0 picks a free one).</summary>
    public RoomServer(ushort port)
    {
        listener_ = new MrsListener(port);
    }

    public ushort Port
    {
        get { return listener_.Port; }
    }

    public void Stop()
    {
        listener_.Close();
        foreach (ServerClient client in clients_.ToArray())
        {
            client.Connection.Close();
        }
    }

    /// <summary>Accepts new connections and handles every message that has arrived.</summary>
    public void Update()
    {
        foreach (MrsConnection connection in listener_.Accept())
        {
            ServerClient client = new ServerClient();
            client.Connection = connection;
            connection.OnRead = (funcId, buffer) => OnRead(client, funcId, buffer);
            connection.OnDisconnect = () => OnClosed(client);
            clients_.Add(client);
        }
        foreach (ServerClient client in clients_.ToArray())
        {
            client.Connection.Update();
        }
    }

    private static void Send(ServerClient client, int funcId, Func<mrs.Buffer, bool> pack)
    {
        if (client == null)
        {
            return;
        }
        mrs.Buffer buffer = new mrs.Buffer(0);
        if (pack(buffer))
        {
            client.Connection.Send(funcId, buffer);
        }
    }

    private static AddressInfo OwnAddress(ushort port)
    {
        AddressInfo info = new AddressInfo();
        info.address = new Text(Address);
        info.port = port;
        return info;
    }

    private void OnClosed(ServerClient client)
    {
        clients_.Remove(client);
        if (client.Owner != null)
        {
            // A room session: its player leaves the room.
            if (client.Owner.RoomSession == client)
            {
                client.Owner.RoomSession = null;
                LeaveRoom(client.Owner);
            }
            return;
        }
        LeaveRoom(client);
        if (client.RoomSession != null)
        {
            client.RoomSession.Connection.Close();
            clients_.Remove(client.RoomSession);
        }
    }

    private void OnRead(ServerClient client, int funcId, mrs.Buffer buffer)
    {
        switch (funcId)
        {
            case (int)RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVETCPADDRESS:
                {
                    ResolverResolveTcpAddressResponse response = new ResolverResolveTcpAddressResponse();
                    response.proxyAddressInfo = OwnAddress(Port);
                    Send(client, (int)RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVETCPADDRESSRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVEUDPADDRESS:
                {
                    ResolverResolveUdpAddressResponse response = new ResolverResolveUdpAddressResponse();
                    response.proxyAddressInfo = OwnAddress(Port);
                    Send(client, (int)RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVEUDPADDRESSRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_PROXY_CHECK:
                {
                    ProxyCheckResponse response = new ProxyCheckResponse();
                    client.ProxyUid = nextProxyUid_++;
                    response.clientUid = client.ProxyUid;
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_PROXY_CHECKRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_CHECK:
                {
                    MasterCheckRequest request = new MasterCheckRequest();
                    request.Unpack(ref buffer);
                    client.Name = request.clientName.text;
                    client.MasterUid = nextMasterUid_++;
                    MasterCheckResponse response = new MasterCheckResponse();
                    response.clientUid = client.MasterUid;
                    if (request.isUpdateLobbyInfo != 0)
                    {
                        foreach (var lobby in clients_.Where(c => c.LobbyName != null).GroupBy(c => new { c.LobbyName, c.LobbyKind }))
                        {
                            SummaryLobbyInfo info = new SummaryLobbyInfo();
                            info.lobbyName = new Text(lobby.Key.LobbyName);
                            info.lobbyKind = lobby.Key.LobbyKind;
                            info.playerCount = lobby.Count();
                            info.roomCount = RoomsOf(lobby.Key.LobbyName, lobby.Key.LobbyKind).Count();
                            response.lobbyInfo[response.lobbyInfoLen++] = info;
                        }
                    }
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_CHECKRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_LOBBY_FORCEJOIN:
                {
                    MasterLobbyForceJoinRequest request = new MasterLobbyForceJoinRequest();
                    request.Unpack(ref buffer);
                    client.LobbyName = request.lobbyInfo.lobbyName.text;
                    client.LobbyKind = request.lobbyInfo.lobbyKind;
                    MasterLobbyForceJoinResponse response = new MasterLobbyForceJoinResponse();
                    FillRoomList(client, ref response.roomInfo, ref response.roomInfoLen);
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_LOBBY_FORCEJOINRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_LOBBY_LEAVE:
                client.LobbyName = null;
                break;
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_CREATE:
                {
                    MasterRoomCreateRequest request = new MasterRoomCreateRequest();
                    request.Unpack(ref buffer);
                    MasterRoomCreateResponse response = new MasterRoomCreateResponse();
                    if (FindRoom(request.roomInfo.name.text) != null)
                    {
                        response.result = (int)ERRORCODE_ID.RESULT_FAILURE_ROOM_CREATED;
                    }
                    else
                    {
                        client.PendingRoom = CreateRoom(client, request.roomInfo, request.lobbyInfo);
                        response.roomAddressInfo = OwnAddress(Port);
                    }
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_CREATERESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_FORCEJOIN:
                {
                    MasterRoomForceJoinRequest request = new MasterRoomForceJoinRequest();
                    request.Unpack(ref buffer);
                    MasterRoomForceJoinResponse response = new MasterRoomForceJoinResponse();
                    ServerRoom room = FindRoom(request.roomInfo.name.text);
                    response.result = room == null ? 0 : JoinResult(room);
                    if (response.result == 0)
                    {
                        client.PendingRoom = room ?? CreateRoom(client, request.roomInfo, request.lobbyInfo);
                        response.roomAddressInfo = OwnAddress(Port);
                    }
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_FORCEJOINRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_JOIN:
                {
                    MasterRoomJoinRequest request = new MasterRoomJoinRequest();
                    request.Unpack(ref buffer);
                    MasterRoomJoinResponse response = new MasterRoomJoinResponse();
                    ServerRoom room = FindRoom(request.roomName.text);
                    response.result = room == null ? (int)ERRORCODE_ID.RESULT_FAILURE_ROOM_UNCREATED : JoinResult(room);
                    if (response.result == 0)
                    {
                        client.PendingRoom = room;
                        response.roomAddressInfo = OwnAddress(Port);
                    }
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_JOINRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_RANDOMJOIN:
                {
                    MasterRoomRandomJoinRequest request = new MasterRoomRandomJoinRequest();
                    request.Unpack(ref buffer);
                    MasterRoomRandomJoinResponse response = new MasterRoomRandomJoinResponse();
                    string lobbyName = request.lobbyInfo.lobbyName.text;
                    byte lobbyKind = request.lobbyInfo.lobbyKind;
                    LobbyOf(client, ref lobbyName, ref lobbyKind);
                    List<ServerRoom> candidates = RoomsOf(lobbyName, lobbyKind)
                        .Where(room => JoinResult(room) == 0 && room.IsVisible && room.Players.Count > 0)
                        .Where(room => request.maxPlayers == 0 || room.MaxPlayers == request.maxPlayers)
                        .Where(room => MatchesParameters(room, request.roomParameters, request.roomParametersLen))
                        .Where(room => RoomFilter.Matches(request.keyValueFilter.text, room.Name, LobbyValues(room)))
                        .ToList();
                    if (candidates.Count == 0)
                    {
                        response.result = (int)ERRORCODE_ID.RESULT_FAILURE_ROOM_JOIN;
                        response.msg = new Text("no room matches");
                    }
                    else
                    {
                        bool random = request.matchingMode == (byte)MATCHING_MODE.MATCHINGMODE_RANDOM;
                        client.PendingRoom = candidates[random ? random_.Next(candidates.Count) : 0];
                        response.roomAddressInfo = OwnAddress(Port);
                    }
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_RANDOMJOINRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_LEAVE:
                {
                    MasterRoomLeaveResponse response = new MasterRoomLeaveResponse();
                    if (client.Room == null)
                    {
                        response.result = (int)ERRORCODE_ID.RESULT_FAILURE_ROOM_UNJOINED;
                    }
                    else
                    {
                        ServerClient roomSession = client.RoomSession;
                        client.RoomSession = null;
                        LeaveRoom(client);
                        if (roomSession != null)
                        {
                            roomSession.Owner = null;
                        }
                        FillRoomList(client, ref response.roomInfo, ref response.roomInfoLen);
                    }
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_LEAVERESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEROOMPARAMETERS:
                {
                    MasterRoomUpdateRoomParametersRequest request = new MasterRoomUpdateRoomParametersRequest();
                    request.Unpack(ref buffer);
                    if (client.Room == null)
                    {
                        break;
                    }
                    client.Room.SetRoomParameters(request.roomParameters, request.roomParametersLen);
                    MasterRoomUpdateRoomParametersResponse response = new MasterRoomUpdateRoomParametersResponse();
                    response.roomParameters = request.roomParameters;
                    response.roomParametersLen = request.roomParametersLen;
                    SendToMembers(client.Room, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEROOMPARAMETERSRESULT, b => response.Pack(ref b));
                    NotifyLobby(client.Room, false);
                    break;
                }
            case (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_SEARCHPLAYERS:
                {
                    MasterSearchPlayersRequest request = new MasterSearchPlayersRequest();
                    request.Unpack(ref buffer);
                    MasterSearchPlayersResponse response = new MasterSearchPlayersResponse();
                    response.playerInfoLen = request.playerNamesLen;
                    for (int i = 0; i < request.playerNamesLen; i++)
                    {
                        ServerClient found = clients_.FirstOrDefault(c => c.MasterUid != 0 && c.Name == request.playerNames[i].text);
                        SearchedPlayerInfo info = new SearchedPlayerInfo();
                        info.isOnline = (byte)(found == null ? SEARCHPLAYER_RESULT_STATUS.SEARCHPLAYER_IS_OFFLINE
                            : found.Room == null ? SEARCHPLAYER_RESULT_STATUS.SEARCHPLAYER_IS_ONLINE : SEARCHPLAYER_RESULT_STATUS.SEARCHPLAYER_IS_IN_ROOM);
                        info.roomName = new Text(found != null && found.Room != null ? found.Room.Name : string.Empty);
                        response.playerInfo[i] = info;
                    }
                    Send(client, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_SEARCHPLAYERSRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_LOGINPLAYER:
                {
                    RoomLoginPlayerRequest request = new RoomLoginPlayerRequest();
                    request.Unpack(ref buffer);
                    Login(client, request);
                    break;
                }
            case (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_UPDATEHOSTID:
                {
                    RoomUpdateHostIdRequest request = new RoomUpdateHostIdRequest();
                    request.Unpack(ref buffer);
                    ServerRoom room = client.Owner == null ? null : client.Owner.Room;
                    if (room == null || !room.Players.Any(p => p.PlayerId == request.hostId))
                    {
                        break;
                    }
                    room.HostId = request.hostId;
                    RoomUpdateHostIdResponse response = new RoomUpdateHostIdResponse();
                    response.hostId = request.hostId;
                    SendToMembers(room, (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_UPDATEHOSTIDRESULT, b => response.Pack(ref b));
                    break;
                }
            case (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_RPC:
                {
                    RoomRPCRequest request = new RoomRPCRequest();
                    if (request.Unpack(ref buffer) && client.Owner != null && client.Owner.Room != null)
                    {
                        foreach (ServerClient target in Recipients(client.Owner.Room, request))
                        {
                            RoomRPCResponse response = new RoomRPCResponse();
                            response.data = request.data;
                            Send(target.RoomSession, (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_RPCRESULT, b => response.Pack(ref b));
                        }
                    }
                    break;
                }
            case (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_RPC_BUFFER:
                {
                    RoomRPCBufferRequest request = new RoomRPCBufferRequest();
                    if (!request.Unpack(ref buffer) || client.Owner == null || client.Owner.Room == null)
                    {
                        break;
                    }
                    // Each recipient gets the payloads addressed to it, in order, in one message.
                    Dictionary<ServerClient, RoomRPCBufferResponse> responses = new Dictionary<ServerClient, RoomRPCBufferResponse>();
                    for (int i = 0; i < request.roomRPCBufferLen; i++)
                    {
                        foreach (ServerClient target in Recipients(client.Owner.Room, request.roomRPCBuffer[i]))
                        {
                            RoomRPCBufferResponse response;
                            if (!responses.TryGetValue(target, out response))
                            {
                                responses[target] = response = new RoomRPCBufferResponse();
                            }
                            RoomRPCResponse entry = new RoomRPCResponse();
                            entry.data = request.roomRPCBuffer[i].data;
                            response.roomRPCBuffer[response.roomRPCBufferLen++] = entry;
                        }
                    }
                    foreach (KeyValuePair<ServerClient, RoomRPCBufferResponse> pair in responses)
                    {
                        Send(pair.Key.RoomSession, (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_RPC_BUFFERRESULT, b => pair.Value.Pack(ref b));
                    }
                    break;
                }
        }
    }

    private ServerRoom FindRoom(string name)
    {
        return rooms_.FirstOrDefault(room => room.Name == name);
    }

    private IEnumerable<ServerRoom> RoomsOf(string lobbyName, byte lobbyKind)
    {
        return rooms_.Where(room => room.LobbyName == lobbyName && room.LobbyKind == lobbyKind);
    }

    private static int JoinResult(ServerRoom room)
    {
        if (!room.IsOpen)
        {
            return (int)ERRORCODE_ID.RESULT_FAILURE_ROOM_CLOSED;
        }
        if (room.IsFull)
        {
            return (int)ERRORCODE_ID.RESULT_FAILURE_PLAYER_MAX_OVER;
        }
        return 0;
    }

    /// <summary>The default lobby (no name, kind 0) stands for the lobby the client is in, if any.</summary>
    private static void LobbyOf(ServerClient client, ref string lobbyName, ref byte lobbyKind)
    {
        if (lobbyName.Length == 0 && lobbyKind == 0 && client.LobbyName != null)
        {
            lobbyName = client.LobbyName;
            lobbyKind = client.LobbyKind;
        }
    }

    private ServerRoom CreateRoom(ServerClient client, CreateRoomInfo info, CreateLobbyInfo lobby)
    {
        ServerRoom room = new ServerRoom();
        room.Id = nextRoomId_++;
        // A room its caller left unnamed comes with the GUID the library makes up; the server names it with a free
        // number of up to five digits, the room code that players type. A name the caller gave stays.
        room.Name = Guid.TryParseExact(info.name.text, "D", out _) ? FreeRoomCode() : info.name.text;
        room.MaxPlayers = info.maxPlayers;
        room.IsVisible = info.isVisible != 0;
        room.IsOpen = info.isOpen != 0;
        room.SetRoomParameters(info.roomParameters, info.roomParametersLen);
        room.SetLobbyParameters(info.lobbyParameters, info.lobbyParametersLen);
        room.LobbyName = lobby.lobbyName.text;
        room.LobbyKind = lobby.lobbyKind;
        LobbyOf(client, ref room.LobbyName, ref room.LobbyKind);
        rooms_.Add(room);
        return room;
    }

    private string FreeRoomCode()
    {
        string code;
        do
        {
            code = random_.Next(1, 100000).ToString();
        }
        while (FindRoom(code) != null);
        return code;
    }

    /// <summary>Visible rooms of the client's lobby that have someone in them.</summary>
    private void FillRoomList(ServerClient client, ref SummaryRoomInfo[] list, ref ushort count)
    {
        count = 0;
        foreach (ServerRoom room in RoomsOf(client.LobbyName, client.LobbyKind).Where(r => r.IsVisible && r.Players.Count > 0).Take(list.Length))
        {
            list[count++] = room.ToSummary();
        }
    }

    private void NotifyLobby(ServerRoom room, bool isRemove)
    {
        MasterRoomUpdateResponse response = new MasterRoomUpdateResponse();
        response.isRemove = isRemove ? (byte)1 : (byte)0;
        response.roomInfo = room.ToSummary();
        foreach (ServerClient member in clients_.Where(c => c.Room == null && c.LobbyName == room.LobbyName && c.LobbyKind == room.LobbyKind))
        {
            Send(member, (int)MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATERESULT, b => response.Pack(ref b));
        }
    }

    private static void SendToMembers(ServerRoom room, int funcId, Func<mrs.Buffer, bool> pack)
    {
        foreach (ServerClient member in room.Players)
        {
            Send(member.RoomSession, funcId, pack);
        }
    }

    private void Login(ServerClient session, RoomLoginPlayerRequest request)
    {
        ServerClient player = clients_.FirstOrDefault(c => c.ProxyUid == request.clientUidForProxyServer && c.MasterUid == request.clientUidForMasterServer && c.ProxyUid != 0);
        RoomLoginPlayerResponse response = new RoomLoginPlayerResponse();
        ServerRoom room = player == null ? null : player.PendingRoom;
        if (room == null || !rooms_.Contains(room))
        {
            response.result = (int)ERRORCODE_ID.RESULT_FAILURE_ROOM_UNCREATED;
        }
        else if (JoinResult(room) != 0)
        {
            response.result = JoinResult(room);
        }
        if (response.result != 0)
        {
            Send(session, (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_LOGINPLAYERRESULT, b => response.Pack(ref b));
            return;
        }
        player.PendingRoom = null;
        player.RoomSession = session;
        session.Owner = player;
        player.Room = room;
        player.PlayerId = room.NextPlayerId++;
        room.Players.Add(player);
        if (room.HostId == 0)
        {
            room.HostId = player.PlayerId;
        }
        response.roomId = room.Id;
        response.playerId = player.PlayerId;
        response.roomInfo = room.ToRoomInfo();
        Send(session, (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_LOGINPLAYERRESULT, b => response.Pack(ref b));

        RoomJoinedPlayerResponse joined = new RoomJoinedPlayerResponse();
        joined.roomInfo = response.roomInfo;
        joined.playerInfo = player.ToPlayerInfo();
        foreach (ServerClient member in room.Players.Where(p => p != player))
        {
            Send(member.RoomSession, (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_JOINEDPLAYERRESULT, b => joined.Pack(ref b));
        }
        NotifyLobby(room, !room.IsVisible);
    }

    /// <summary>Takes the player out of its room; the host moves to the lowest remaining id and an empty room goes.</summary>
    private void LeaveRoom(ServerClient player)
    {
        ServerRoom room = player.Room;
        player.PendingRoom = null;
        if (room == null)
        {
            return;
        }
        room.Players.Remove(player);
        player.Room = null;
        if (room.Players.Count == 0)
        {
            rooms_.Remove(room);
            NotifyLobby(room, true);
            return;
        }
        if (room.HostId == player.PlayerId)
        {
            room.HostId = room.Players.Min(p => p.PlayerId);
        }
        RoomLeftPlayerResponse left = new RoomLeftPlayerResponse();
        left.roomInfo = room.ToRoomInfo();
        left.playerInfo = player.ToPlayerInfo();
        SendToMembers(room, (int)ROOM_FUNCID.ROOM_FUNCID_ROOM_LEFTPLAYERRESULT, b => left.Pack(ref b));
        NotifyLobby(room, !room.IsVisible);
    }

    /// <summary>
    /// Targets 0: everyone but the sender (everyone for sender 0); 1: everyone but the sender;
    /// 2: the listed players, the sender included when listed, or the host when none is listed.
    /// </summary>
    private static IEnumerable<ServerClient> Recipients(ServerRoom room, RoomRPCRequest request)
    {
        switch ((TARGETS_TYPE)request.targets)
        {
            case TARGETS_TYPE.TARGETS_PLAYER:
                if (request.targetIdsLen == 0)
                {
                    return room.Players.Where(p => p.PlayerId == room.HostId).ToList();
                }
                int[] ids = request.targetIds.Take(request.targetIdsLen).ToArray();
                return room.Players.Where(p => ids.Contains(p.PlayerId)).ToList();
            default:
                return room.Players.Where(p => p.PlayerId != request.senderId).ToList();
        }
    }

    private static bool MatchesParameters(ServerRoom room, KeyValue[] expected, ushort count)
    {
        Hashtable wanted = ParameterPacker.KeyValuesToHashTable(ref expected, count);
        Hashtable actual = RoomValues(room);
        foreach (DictionaryEntry entry in wanted)
        {
            if (!actual.ContainsKey(entry.Key) || !object.Equals(actual[entry.Key], entry.Value))
            {
                return false;
            }
        }
        return true;
    }

    private static Hashtable RoomValues(ServerRoom room)
    {
        KeyValue[] parameters = room.RoomParameters.ToArray();
        return ParameterPacker.KeyValuesToHashTable(ref parameters, (ushort)parameters.Length);
    }

    /// <summary>The room parameters listed in the lobby, which a random-join filter may name.</summary>
    private static Dictionary<string, object> LobbyValues(ServerRoom room)
    {
        Hashtable values = RoomValues(room);
        Dictionary<string, object> listed = new Dictionary<string, object>();
        foreach (string key in room.LobbyParameters)
        {
            if (values.ContainsKey(key))
            {
                listed[key] = values[key];
            }
        }
        return listed;
    }
}
