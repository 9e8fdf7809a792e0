using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// The sortie puts up the chat log and each map's start hands its operator to the chat, which makes the players chat
    /// members of each other; lines A sends from the chat dialog, one after the other, show in B's log under A's name.
    /// </summary>
    [Fact]
    public void ChatLinesSentByOneAreShownByTheOther()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web);
        a_.SendChat("hello");
        Pump(() => ((string[])b_.ChatLines).Length == 1, "B shows A's line");
        a_.SendChat("again");
        Pump(() => ((string[])b_.ChatLines).Length == 2, "B shows A's second line");
        Assert.Equal(new[] { "alice: hello", "alice: again" }, (string[])b_.ChatLines);
    }
}
