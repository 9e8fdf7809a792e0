using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players tap quest 1004's riddle NPC, whose script asks the vote quiz (Quiz 1) of its standby room; each
    /// votes for the first answer and confirms it; once both votes are in, the result shows both votes on that answer
    /// (each player's own marked as such), the room's answer is the right one and the script solves the point for both.
    /// </summary>
    [Fact]
    public void QuizIsAnsweredByBothAndItsVoteCounted()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web);
        a_.TapPoint(100403);
        b_.TapPoint(100403);
        Pump(() => { a_.PlayStandbyRoom(); b_.PlayStandbyRoom(); return !(bool)a_.Acting && !(bool)b_.Acting; }, "both quizzes' ends");
        Assert.True((bool)a_.PointSolved);
        Assert.True((bool)b_.PointSolved);
        Assert.Equal(new[] { "Green(mine)", "Blue" }, (string[])a_.QuizMarks(0));
        Assert.Equal(new[] { "Green", "Blue(mine)" }, (string[])b_.QuizMarks(0));
    }
}
