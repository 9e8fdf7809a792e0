using System;
using System.Diagnostics;
using System.Threading;
using Xunit;

/// <summary>
/// Two game clients, each in its own load context with the shipped bundles downloaded from the
/// asset host, meet through the menu's lobby code (MenuMunComponent) on the stand-in room server.
/// </summary>
[Collection("Engine")]
public partial class LobbyTests : IDisposable
{
    private readonly RoomServer server_ = new RoomServer(0);
    private readonly dynamic a_;
    private readonly dynamic b_;

    public LobbyTests(AssetHostFixture host)
    {
        a_ = IsolatedClient.Create(server_.Port, "MultiClient");
        b_ = IsolatedClient.Create(server_.Port, "MultiClient");
        a_.LoadData(host.VulcanUrl);
        b_.LoadData(host.VulcanUrl);
    }

    public void Dispose()
    {
        server_.Stop();
    }

    private void Pump(Func<bool> done, string what)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < 30, "timed out waiting for " + what + " (A: " + a_.Result + ", B: " + b_.Result + ")");
            a_.Step();
            b_.Step();
            server_.Update();
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// A opens a quest room near its location; B finds it in the lobby and joins it with the
    /// location filter, and each sees the other: A as host, B as guest.
    /// </summary>
    [Fact]
    public void TwoPlayersMeetInARoomThroughTheLobby()
    {
        a_.JoinLobby("alice");
        b_.JoinLobby("bob");
        Pump(() => a_.Result == "JoinedLobby" && b_.Result == "JoinedLobby", "both in the lobby");
        a_.CreateRoom(12);
        Pump(() => a_.Result == "InRoom", "A's room");
        string[] rooms = null;
        Pump(() => (rooms = b_.RoomNames()).Length == 1, "B sees A's room");
        b_.JoinRoom(rooms[0]);
        Pump(() => b_.Result == "InRoom" && ((string[])a_.GuestNames).Length == 1, "B in A's room");

        Assert.Equal("alice", (string)a_.HostName);
        Assert.Equal(new[] { "bob" }, (string[])a_.GuestNames);
        Assert.Equal("alice", (string)b_.HostName);
    }

    /// <summary>Both players' maps start, as quest players 0 and 1, and each knows the other.</summary>
    private void StartMaps()
    {
        a_.StartMap(0);
        b_.StartMap(1);
        Pump(() => ((int[])a_.MapPlayers).Length == 2 && ((int[])b_.MapPlayers).Length == 2, "both maps know both players");
    }

    /// <summary>In one room, A's map operator sends its play region's centre and B's map stores it.</summary>
    [Fact]
    public void RegionSentByOneMapIsStoredByTheOther()
    {
        TwoPlayersMeetInARoomThroughTheLobby();
        StartMaps();
        a_.SendRegion(35.5, 139.25);
        Pump(() => ((string[])b_.Regions).Length == 1, "B gets A's region");
        Assert.Equal("35.5,139.25", ((string[])b_.Regions)[0]);
        Assert.Empty((string[])a_.Regions);
    }
}
