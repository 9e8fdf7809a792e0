using System;
using System.Diagnostics;
using System.Linq;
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

    /// <summary>
    /// Both players sign up with their parties on the stand-in web server, meet in the room that A opens at the multi
    /// quest select for quest 1004 and B finds by its name, and sortie from it (MenuSallyStartMultiQuest), up to where
    /// both may move on the shared map.
    /// </summary>
    private void StartQuests(WebServer.StandInServer web)
    {
        web.Quests.Add(1004);
        a_.SignUpWithParty("alice", web.GameUrl, web.AccountUrl);
        b_.SignUpWithParty("bob", web.GameUrl, web.AccountUrl);
        a_.OpenRoom();
        Pump(() => { a_.PlaySortie(); return a_.RoomName != null; }, "A's room");
        b_.EnterRoom((string)a_.RoomName);
        Pump(() => { a_.PlaySortie(); b_.PlaySortie(); return a_.Movable && b_.Movable; }, "both maps movable");
    }

    /// <summary>On the shared map, A's map operator sends its play region's centre and B's map stores it.</summary>
    [Fact]
    public void RegionSentByOneMapIsStoredByTheOther()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web);
        a_.SendRegion(35.5, 139.25);
        Pump(() => ((string[])b_.Regions).Contains("35.5,139.25"), "B gets A's region");
        Assert.DoesNotContain("35.5,139.25", (string[])a_.Regions);
    }
}
