using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// In one room, each player runs the battle tester's multi battle in auto mode; each battle's chase phase waits for
    /// the other's turn data and applies its damage to the enemy, and its turn end sets the enemy to the lowest hp
    /// reported, so both battles go on to turn 2 with the enemy hit by both.
    /// </summary>
    [Fact]
    public void BattleTurnSentByOneIsAppliedByTheOther()
    {
        TwoPlayersMeetInARoomThroughTheLobby();
        a_.StartMap(0);
        b_.StartMap(1);
        Pump(() => ((int[])a_.MapPlayers).Length == 2 && ((int[])b_.MapPlayers).Length == 2, "both maps know both players");
        a_.PlayMultiBattle(0);
        b_.PlayMultiBattle(1);
        Pump(() => ((string)a_.TurnStartEnemyHps).StartsWith("2:") && ((string)b_.TurnStartEnemyHps).StartsWith("2:"), "both battles in turn 2");
        // Each battle's enemy took its own hits and the other's, as the other reported them.
        int dealtByA = b_.DamageReceived;
        int dealtByB = a_.DamageReceived;
        Assert.True(dealtByA > 0 && dealtByB > 0);
        Assert.Equal("2:" + (a_.EnemyMaxHp - dealtByA - dealtByB), (string)b_.TurnStartEnemyHps);
        Assert.Equal((string)b_.TurnStartEnemyHps, (string)a_.TurnStartEnemyHps);
    }
}
