using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players join an action point's standby room through the host and lock it; the map battle's room refer
    /// then sees both, and a turn end sent through the map's network object reaches the other's battle.
    /// </summary>
    [Fact]
    public void PlayersInOneStandbyRoomShareTheMapBattle()
    {
        TwoPlayersMeetInARoomThroughTheLobby();
        a_.StartMap(0);
        b_.StartMap(1);
        Pump(() => ((int[])a_.MapPlayers).Length == 2 && ((int[])b_.MapPlayers).Length == 2, "both maps know both players");
        a_.JoinStandbyRoom(7);
        b_.JoinStandbyRoom(7);
        Pump(() => a_.StandbyResult != null && b_.StandbyResult != null, "the host's answers");
        Assert.Equal("Success", (string)b_.StandbyResult);
        a_.Lock(7);
        b_.Lock(7);
        Pump(() => ((int[])a_.StandbyPlayers(7)).Length == 2 && ((int[])b_.StandbyPlayers(7)).Length == 2, "both in the standby room");
        a_.StartBattle(0, 7);
        b_.StartBattle(1, 7);
        a_.SendTurn(1, 1, 2, 90);
        Pump(() => ((string[])b_.TurnEnds).Length == 1, "B gets A's turn end");
        Assert.Equal(new[] { "0:2=90" }, (string[])b_.TurnEnds);
    }
}
