// Stand-in room server: one room, its settings and the players in it.
using System.Collections.Generic;
using mun.STREAM;

public class ServerRoom
{
    internal ulong Id;
    internal string Name;
    internal byte MaxPlayers;
    internal bool IsVisible;
    internal bool IsOpen;
    internal List<KeyValue> RoomParameters = new List<KeyValue>();
    internal List<string> LobbyParameters = new List<string>();
    internal string LobbyName;
    internal byte LobbyKind;
    internal int HostId;
    internal int NextPlayerId = 1;
    internal List<ServerClient> Players = new List<ServerClient>();

    internal bool IsFull
    {
        get { return MaxPlayers != 0 && Players.Count >= MaxPlayers; }
    }

    internal void SetRoomParameters(KeyValue[] parameters, ushort count)
    {
        for (ushort i = 0; i < count; i++)
        {
            RoomParameters.RemoveAll(p => p.key.text == parameters[i].key.text);
            if (parameters[i].value.type != 0)
            {
                RoomParameters.Add(new KeyValue(ref parameters[i]));
            }
        }
    }

    internal void SetLobbyParameters(Text[] parameters, ushort count)
    {
        LobbyParameters.Clear();
        for (ushort i = 0; i < count; i++)
        {
            LobbyParameters.Add(parameters[i].text);
        }
    }

    /// <summary>The lobby's view of the room: only the lobby-listed room parameters.</summary>
    internal SummaryRoomInfo ToSummary()
    {
        SummaryRoomInfo info = new SummaryRoomInfo();
        info.name = new Text(Name);
        info.maxPlayers = MaxPlayers;
        info.isVisible = IsVisible ? (byte)1 : (byte)0;
        info.isOpen = IsOpen ? (byte)1 : (byte)0;
        info.hostId = HostId;
        info.playersLen = (ushort)Players.Count;
        for (int i = 0; i < Players.Count; i++)
        {
            info.players[i] = Players[i].ToPlayerInfo();
        }
        List<KeyValue> listed = RoomParameters.FindAll(p => LobbyParameters.Contains(p.key.text));
        info.roomParametersLen = (ushort)listed.Count;
        for (int i = 0; i < listed.Count; i++)
        {
            info.roomParameters[i] = listed[i];
        }
        return info;
    }

    internal RoomInfo ToRoomInfo()
    {
        RoomInfo info = new RoomInfo();
        info.name = new Text(Name);
        info.maxPlayers = MaxPlayers;
        info.isVisible = IsVisible ? (byte)1 : (byte)0;
        info.isOpen = IsOpen ? (byte)1 : (byte)0;
        info.hostId = HostId;
        info.playersLen = (ushort)Players.Count;
        for (int i = 0; i < Players.Count; i++)
        {
            info.players[i] = Players[i].ToPlayerInfo();
        }
        info.roomParametersLen = (ushort)RoomParameters.Count;
        for (int i = 0; i < RoomParameters.Count; i++)
        {
            info.roomParameters[i] = RoomParameters[i];
        }
        info.lobbyParametersLen = (ushort)LobbyParameters.Count;
        for (int i = 0; i < LobbyParameters.Count; i++)
        {
            info.lobbyParameters[i] = new Text(LobbyParameters[i]);
        }
        return info;
    }
}
