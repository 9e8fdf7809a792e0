using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// With the chat log up, each map's start hands its operator to the chat, which tells the room about its player
    /// and asks the others for theirs: both chat logs end up with both players as members, so lines from either are shown.
    /// </summary>
    [Fact]
    public void ChatMembersAreExchangedWhenTheMapsStart()
    {
        TwoPlayersMeetInARoomThroughTheLobby();
        a_.OpenChat();
        b_.OpenChat();
        a_.StartMap(0);
        Pump(() => ((string[])a_.ChatMembers(new[] { 0 })).Length == 1, "A registers itself");
        b_.StartMap(1);
        int[] both = { 0, 1 };
        Pump(() => ((string[])a_.ChatMembers(both)).Length == 2 && ((string[])b_.ChatMembers(both)).Length == 2, "both chats know both players");
        Assert.Equal(new[] { "1000=alice", "1001=bob" }, (string[])b_.ChatMembers(both));
    }
}
