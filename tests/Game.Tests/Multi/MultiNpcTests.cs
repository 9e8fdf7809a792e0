using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players tap quest 1004's multi NPC and meet in its standby room; the room's first player applies once both
    /// are in, both talk to the NPC, and the point is solved for both.
    /// </summary>
    [Fact]
    public void MultiNpcIsTalkedToByBothFromItsStandbyRoom()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web);
        a_.TapPoint(100402);
        b_.TapPoint(100402);
        Pump(() => { a_.PlayStandbyRoom(); b_.PlayStandbyRoom(); return !(bool)a_.Acting && !(bool)b_.Acting; }, "both talks' ends");
        Assert.True((bool)a_.PointSolved);
        Assert.True((bool)b_.PointSolved);
    }
}
