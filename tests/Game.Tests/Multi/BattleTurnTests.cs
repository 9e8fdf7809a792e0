using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players tap quest 1004's multi battle point and meet in its standby room; the room's battle starts for both
    /// and each plays it in auto mode. Each battle's chase phase waits for the other's turn data and shows its damage as
    /// a support hit, and both fight on to the win, which solves the point for both.
    /// </summary>
    [Fact]
    public void MultiBattleIsFoughtByBothFromItsPoint()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web);
        a_.TapPoint(100404);
        b_.TapPoint(100404);
        Pump(() => { a_.PlayBattlePoint(); b_.PlayBattlePoint(); return !(bool)a_.Acting && !(bool)b_.Acting; }, "both battles' ends");
        Assert.True((bool)a_.PointSolved);
        Assert.True((bool)b_.PointSolved);
        int dealtByA = b_.DamageReceived;
        Assert.True(dealtByA > 0 && (int)a_.DamageReceived > 0);
        Assert.Contains(dealtByA.ToString(), (string[])b_.HitTexts);
    }
}
