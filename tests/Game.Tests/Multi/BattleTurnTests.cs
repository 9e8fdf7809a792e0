using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players join an action point's standby room through the host and lock it, and each runs the map battle of
    /// that room in auto mode. Each battle's chase phase waits for the other's turn data and applies its damage to the
    /// enemy, and its turn end sets the enemy to the lowest hp reported, so both go on to turn 2 with the enemy hit by both,
    /// and on to the win, whose reward each player's web server answers. No battle operator holder is added: the map's
    /// multi controller keeps it.
    /// </summary>
    [Fact]
    public void BattleTurnSentByOneIsAppliedByTheOther()
    {
        using var web = TitleFlowTests.StartServer();
        TwoPlayersMeetInARoomThroughTheLobby();
        a_.SignUp(web.GameUrl, web.AccountUrl);
        b_.SignUp(web.GameUrl, web.AccountUrl);
        StartMaps();
        a_.JoinStandbyRoom(7);
        b_.JoinStandbyRoom(7);
        Pump(() => a_.StandbyResult != null && b_.StandbyResult != null, "the host's answers");
        Assert.Equal("Success", (string)b_.StandbyResult);
        a_.Lock(7);
        b_.Lock(7);
        Pump(() => ((int[])a_.StandbyPlayers(7)).Length == 2 && ((int[])b_.StandbyPlayers(7)).Length == 2, "both in the standby room");
        a_.PlayMultiBattle(7);
        b_.PlayMultiBattle(7);
        Pump(() => ((string)a_.TurnStartEnemyHps).StartsWith("2:") && ((string)b_.TurnStartEnemyHps).StartsWith("2:"), "both battles in turn 2");
        int dealtByA = b_.DamageReceived;
        int dealtByB = a_.DamageReceived;
        Assert.True(dealtByA > 0 && dealtByB > 0);
        Assert.Equal("2:" + (a_.EnemyMaxHp - dealtByA - dealtByB), (string)b_.TurnStartEnemyHps);
        Assert.Equal((string)b_.TurnStartEnemyHps, (string)a_.TurnStartEnemyHps);
        // Each battle's support hit, the other's damage, shows its number.
        Assert.Contains(dealtByA.ToString(), (string[])b_.HitTexts);
        Pump(() => { a_.CloseResultDialog(); b_.CloseResultDialog(); return a_.BattleResult != null && b_.BattleResult != null; }, "both battles' ends");
        Assert.Equal("Win", (string)a_.BattleResult);
        Assert.Equal("Win", (string)b_.BattleResult);
    }
}
