/*
 * Drives two clients, each in its own load context, against a RoomServer, and advances both
 * clients and the server together on the test thread until a condition holds. Pump is the only
 * wait: each round steps A, then B, then updates the server while serving_ is set, and it fails
 * after 10 seconds with both clients' event logs in the message. Progress is checked through the
 * event strings NetProbe records, mostly by prefix through Saw. xUnit makes a new instance for
 * each test, so each test gets its own server and clients.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;

/// <summary>
/// Two clients, each in its own load context (IsolatedClient), against the stand-in room server
/// on a free 127.0.0.1 port, all pumped on the test thread.
/// </summary>
public class RoomFlowTests : IDisposable
{
    private readonly RoomServer server_ = new RoomServer(0);
    /// <summary>
    /// Dynamic because the client type is loaded in another context and is not this assembly's
    /// NetClient, so every result needs a cast.
    /// </summary>
    private readonly dynamic a_;
    private readonly dynamic b_;

    public RoomFlowTests()
    {
        a_ = IsolatedClient.Create(server_.Port);
        b_ = IsolatedClient.Create(server_.Port);
    }

    public void Dispose()
    {
        // serving_ is false once a test has stopped the server itself, so Dispose does not stop it
        // a second time.
        if (serving_)
        {
            server_.Stop();
        }
    }

    private bool serving_ = true;

    private void Pump(Func<bool> done, string what)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            // The time limit is checked before each round, and the message shows both clients'
            // events.
            Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out waiting for " + what + "\nA: " + string.Join(" ", (List<string>)a_.Events) + "\nB: " + string.Join(" ", (List<string>)b_.Events));
            a_.Step();
            b_.Step();
            if (serving_)
            {
                server_.Update();
            }
            Thread.Sleep(1);
        }
    }

    private static bool Saw(dynamic client, string prefix)
    {
        // A prefix match, since many events end in an id, a name or a code after a colon.
        return ((List<string>)client.Events).Any(e => e.StartsWith(prefix));
    }

    private void ConnectToLobby(dynamic client, string name)
    {
        Assert.True((bool)client.Connect(name));
        Pump(() => Saw(client, "OnConnectedToServer"), name + " connected");
        // The lobby join is only sent after OnConnectedToServer has been seen.
        Assert.True((bool)client.JoinLobby());
        Pump(() => Saw(client, "OnJoinedLobby"), name + " in the lobby");
    }

    /// <summary>A creates "r1"; B sees it in the lobby list and joins by name.</summary>
    private void MeetInRoom()
    {
        ConnectToLobby(a_, "alice");
        ConnectToLobby(b_, "bob");
        Assert.True((bool)a_.CreateRoom("r1"));
        Pump(() => Saw(a_, "OnJoinedRoom"), "A in its room");
        // Waits until the lobby list shows "r1:1", meaning r1 with its one player, before B joins
        // by name.
        Pump(() => ((string[])b_.RoomNames()).Contains("r1:1"), "B sees r1 in the lobby");
        Assert.True((bool)b_.JoinRoom("r1"));
        // Waits on both sides, so each client's player list is current before the asserts that
        // follow.
        Pump(() => Saw(b_, "OnJoinedRoom") && Saw(a_, "OnOtherPlayerConnected"), "B joined");
    }

    [Fact]
    public void ClientsMeetInARoomAndTheHostMovesWhenItLeaves()
    {
        MeetInRoom();
        Assert.Contains("OnCreatedRoom", (List<string>)a_.Events);
        Assert.True((bool)a_.IsHost);
        Assert.False((bool)b_.IsHost);
        // Each client records the other's join with that player's id and name.
        Assert.Contains("OnOtherPlayerConnected:" + (int)b_.PlayerId + ":bob", (List<string>)a_.Events);
        Assert.Contains("OnOtherPlayerConnected:" + (int)a_.PlayerId + ":alice", (List<string>)b_.Events);

        // The connection lives on through a level load.
        a_.LoadLevel("Map");
        a_.Step();
        Assert.True((bool)a_.InRoom);

        Assert.True((bool)a_.LeaveRoom());
        Pump(() => Saw(a_, "OnLeftRoom") && Saw(b_, "OnOtherPlayerDisconnected"), "A left");
        // Once A leaves, B becomes host, and the event carries B's own id.
        Assert.Contains("OnHostChanged:" + (int)b_.PlayerId, (List<string>)b_.Events);
        Assert.True((bool)b_.IsHost);

        b_.Disconnect();
        Pump(() => Saw(b_, "OnDisconnectedFromServer"), "B disconnected");
        Assert.False((bool)b_.IsConnected);
    }
    [Fact]
    public void AWrongRoomNameFailsAndARandomJoinFindsTheRoom()
    {
        ConnectToLobby(a_, "alice");
        ConnectToLobby(b_, "bob");
        Assert.True((bool)a_.CreateRoom("r1"));
        Pump(() => Saw(a_, "OnJoinedRoom"), "A in its room");

        // The call still returns true for a room that does not exist; the failure arrives later as
        // OnJoinRoomFailed.
        Assert.True((bool)b_.JoinRoom("no-such-room"));
        Pump(() => Saw(b_, "OnJoinRoomFailed"), "B's join to fail");
        Assert.False((bool)b_.InRoom);

        // A's room has questId 7, so this filter matches no room and the random join fails.
        Assert.True((bool)b_.JoinRandomRoom("questId = 8"));
        Pump(() => Saw(b_, "OnNormerelRandomJoinFailed"), "B's filtered random join to fail");
        Assert.True((bool)b_.JoinRandomRoom("questId = 7 AND roomname = r1"));
        Pump(() => Saw(b_, "OnJoinedRoom") && Saw(a_, "OnOtherPlayerConnected"), "B joined at random");
        Assert.Equal("r1", (string)b_.RoomName);
    }

    [Fact]
    public void RpcsReachAllOthersAndOnePlayerWithTheirArguments()
    {
        MeetInRoom();
        int viewId = a_.InstantiateProbe(0f, 0f, 0f);
        Pump(() => (bool)b_.HasView(viewId), "the probe on B");
        // {0} is the number passed to Hello; the rest is the fixed arguments as NetProbe.Hello
        // formats them.
        string hello = "Hello:{0}:text:1,2,3:5,6:value,4.5";

        a_.Hello(viewId, "All", 1);
        Pump(() => ((List<string>)b_.ViewEvents(viewId)).Contains(string.Format(hello, 1)), "the All RPC on B");
        // An All RPC also runs on the sender, so A records it too.
        Assert.Contains(string.Format(hello, 1), (List<string>)a_.ViewEvents(viewId));

        a_.Hello(viewId, "Others", 2);
        Pump(() => ((List<string>)b_.ViewEvents(viewId)).Contains(string.Format(hello, 2)), "the Others RPC on B");

        b_.Hello(viewId, "player:" + (int)a_.PlayerId, 3);
        Pump(() => ((List<string>)a_.ViewEvents(viewId)).Contains(string.Format(hello, 3)), "B's RPC to A");
        // Others leaves out the sender, and a player target reaches only that player.
        Assert.DoesNotContain(string.Format(hello, 2), (List<string>)a_.ViewEvents(viewId));
        Assert.DoesNotContain(string.Format(hello, 3), (List<string>)b_.ViewEvents(viewId));
    }

    [Fact]
    public void AnInstantiatedObjectAndItsTransformStreamReachTheOther()
    {
        MeetInRoom();
        int viewId = a_.InstantiateProbe(1f, 2f, 3f);
        // 0 would mean Instantiate returned null.
        Assert.True(viewId > 0);
        Pump(() => (bool)b_.HasView(viewId), "the probe on B");
        Assert.Contains("OnNormerelInstantiate:" + viewId, (List<string>)b_.ViewEvents(viewId));
        // On B the view is owned by A, is not B's own, and carries A's instantiation data.
        Assert.Equal((int)a_.PlayerId + " False made-by," + (int)a_.PlayerId, (string)b_.ViewInfo(viewId));
        Assert.Equal(new float[] { 1f, 2f, 3f }, (float[])b_.ViewPosition(viewId));
        int secondViewId = a_.InstantiateProbe(0f, 0f, 0f);
        Pump(() => (bool)b_.HasView(secondViewId), "a second probe on B");
        // Each instantiation gets its own view id.
        Assert.NotEqual(viewId, secondViewId);

        // The probe's stream is delta-compressed: after the first full stream only changed
        // values travel, and the receiver fills in the others from the last one it had.
        a_.MoveView(viewId, 4f, 5f, 6f);
        Pump(() => ((float[])b_.ViewPosition(viewId))[0] == 4f, "the moved position on B");
        Assert.Equal(new float[] { 4f, 5f, 6f }, (float[])b_.ViewPosition(viewId));
        a_.TurnView(viewId, 90f);
        Pump(() => Math.Abs((float)b_.ViewTurn(viewId) - 90f) < 0.01f, "the turn on B");
        // A turn on its own leaves the received position unchanged.
        Assert.Equal(new float[] { 4f, 5f, 6f }, (float[])b_.ViewPosition(viewId));
        a_.MoveView(viewId, 7f, 5f, 6f);
        Pump(() => ((float[])b_.ViewPosition(viewId))[0] == 7f, "the second move on B");
        // The second move changes only x, and the turn from before must still read 90.
        Assert.True(Math.Abs((float)b_.ViewTurn(viewId) - 90f) < 0.01f);
    }

    [Fact]
    public void LosingTheServerReportsTheFailureAndDisconnects()
    {
        ConnectToLobby(a_, "alice");
        // serving_ is cleared before Stop, so Pump no longer updates the stopped server and
        // Dispose skips a second Stop.
        serving_ = false;
        server_.Stop();

        Pump(() => Saw(a_, "OnDisconnectedFromServer"), "A to notice");
        // The loss is reported with the cause DisconnectByServer.
        Assert.Contains("OnConnectionFail:DisconnectByServer", (List<string>)a_.Events);
        Assert.False((bool)a_.IsConnected);
    }
}
