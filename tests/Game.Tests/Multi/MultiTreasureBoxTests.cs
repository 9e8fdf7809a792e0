using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players tap quest 1004's multi treasure box (1000 zenny to open) and each gives 500 zenny through its
    /// window; once the box has its zenny, A opens it through the host, the point is solved for both and B's window
    /// closes.
    /// </summary>
    [Fact]
    public void MultiTreasureBoxOpensWithZennyFromBoth()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web);
        a_.TapPoint(100401);
        b_.TapPoint(100401);
        Pump(() => { a_.PlayTreasureBox(1, true); b_.PlayTreasureBox(1, false); return !(bool)a_.Acting && !(bool)b_.Acting; }, "both boxes' ends");
        Assert.True((bool)a_.PointSolved);
        Assert.True((bool)b_.PointSolved);
        Assert.Equal(500, (int)web.FindAccount((string)a_.GuestId).PlayerInfo["zenny"]);
        Assert.Equal(500, (int)web.FindAccount((string)b_.GuestId).PlayerInfo["zenny"]);
    }
}
