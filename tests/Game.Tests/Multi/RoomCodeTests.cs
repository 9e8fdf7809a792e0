using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// A opens a room at the multi quest select for quest 1004; its room screen shows the room's code, a number of at
    /// most five digits, which B types into the room search within the field's limit, finds the room by and enters it
    /// with: B's room screen shows the same code.
    /// </summary>
    [Fact]
    public void TheGuestTypesTheRoomsNumericCodeAndJoins()
    {
        using var web = TitleFlowTests.StartServer();
        web.Quests.Add(1004);
        a_.SignUpWithParty("alice", web.GameUrl, web.AccountUrl);
        b_.SignUpWithParty("bob", web.GameUrl, web.AccountUrl);
        a_.OpenRoom();
        string code = null;
        Pump(() => { a_.PlaySortie(); return (code = a_.ShownRoomCode) != null; }, "A's room code");
        Assert.Matches("^[0-9]{1,5}$", code);
        b_.EnterRoom(code);
        Pump(() => { a_.PlaySortie(); b_.PlaySortie(); return b_.ShownRoomCode == code; }, "B in A's room");
        Assert.Equal(code, (string)b_.RoomName);
    }
}
