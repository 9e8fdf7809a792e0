using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// In one room with both maps up, A's battle sends its turn data and its turn end (enemy hp) through
    /// the battle operator; B's battle stores both and acknowledges the turn to A.
    /// </summary>
    [Fact]
    public void BattleTurnSentByOneIsStoredByTheOther()
    {
        TwoPlayersMeetInARoomThroughTheLobby();
        a_.StartMap(0);
        b_.StartMap(1);
        Pump(() => ((int[])a_.MapPlayers).Length == 2 && ((int[])b_.MapPlayers).Length == 2, "both maps know both players");
        a_.StartBattle(0);
        b_.StartBattle(1);
        a_.SendTurn(1, 2, 3, 450);
        Pump(() => b_.TurnEnds.Length == 1 && a_.TurnAcks.Length == 1, "B gets A's turn");
        Assert.Equal(new[] { "0:1/2" }, (string[])b_.Turns);
        Assert.Equal(new[] { "0:3=450" }, (string[])b_.TurnEnds);
        Assert.Equal(new[] { "1:1/2" }, (string[])a_.TurnAcks);
    }
}
