using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// With the chat log up, each map's start hands its operator to the chat, which makes the players chat members of
    /// each other; a line A sends from the chat dialog shows in B's log under A's name.
    /// </summary>
    [Fact]
    public void ChatLineSentByOneIsShownByTheOther()
    {
        TwoPlayersMeetInARoomThroughTheLobby();
        a_.OpenChat();
        b_.OpenChat();
        a_.StartMap(0);
        b_.StartMap(1);
        Pump(() => ((int[])a_.MapPlayers).Length == 2 && ((int[])b_.MapPlayers).Length == 2, "both maps know both players");
        a_.SendChat("hello");
        Pump(() => ((string[])b_.ChatLines).Length == 1, "B shows A's line");
        Assert.Equal(new[] { "alice: hello" }, (string[])b_.ChatLines);
    }
}
