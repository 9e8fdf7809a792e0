using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players, each with 1000 zenny on the stand-in web server, start quest questId in the lobby's room on a
    /// freshly loaded map each, as quest players 0 and 1, up to where both may move.
    /// </summary>
    private void StartQuests(WebServer.StandInServer web, int questId)
    {
        TwoPlayersMeetInARoomThroughTheLobby();
        a_.CreateAccount(web.GameUrl, web.AccountUrl);
        b_.CreateAccount(web.GameUrl, web.AccountUrl);
        foreach (var guest in new[] { (string)a_.GuestId, (string)b_.GuestId })
        {
            var account = web.FindAccount(guest);
            MenuPlayer.Own(account, 10001);
            for (var place = 0; place < 3; place++)
            {
                account.Save["yaorozu_party"][place]["yaorozu_id"] = 10001;
            }
            account.PlayerInfo["zenny"] = 1000;
        }
        a_.StartQuest(questId, 0);
        b_.StartQuest(questId, 1);
        Pump(() => a_.Movable && b_.Movable, "both maps movable");
    }

    /// <summary>
    /// Both players tap quest 1004's multi treasure box (1000 zenny to open) and each gives 500 zenny through its
    /// window; once the box has its zenny, A opens it through the host, the point is solved for both and B's window
    /// closes.
    /// </summary>
    [Fact]
    public void MultiTreasureBoxOpensWithZennyFromBoth()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web, 1004);
        a_.TapPoint(100401);
        b_.TapPoint(100401);
        Pump(() => { a_.PlayTreasureBox(1, true); b_.PlayTreasureBox(1, false); return !(bool)a_.Acting && !(bool)b_.Acting; }, "both boxes' ends");
        Assert.True((bool)a_.PointSolved);
        Assert.True((bool)b_.PointSolved);
        Assert.Equal(500, (int)web.FindAccount((string)a_.GuestId).PlayerInfo["zenny"]);
        Assert.Equal(500, (int)web.FindAccount((string)b_.GuestId).PlayerInfo["zenny"]);
    }
}
