using Xunit;

public partial class LobbyTests
{
    /// <summary>
    /// Both players tap quest 1004's riddle NPC, whose script asks the vote quiz (Quiz 1) of its standby room. First
    /// each votes for the second answer, a wrong one: the point stays unsolved. Tapped again (once both maps know the
    /// first try's unlocks), each votes for the first answer and confirms it; once both votes are in, the result shows
    /// both votes on that answer (each player's own marked as such), the room's answer is the right one and the script
    /// solves the point for both.
    /// </summary>
    [Fact]
    public void QuizIsAnsweredByBothAndItsVoteCounted()
    {
        using var web = TitleFlowTests.StartServer();
        StartQuests(web);
        foreach (int answer in new[] { 1, 0 })
        {
            Pump(() => a_.Movable && b_.Movable && a_.NoPointLocked && b_.NoPointLocked, "both maps movable, no point locked");
            a_.TapPoint(100403);
            b_.TapPoint(100403);
            Pump(() => { a_.PlayStandbyRoom(answer); b_.PlayStandbyRoom(answer); return !(bool)a_.Acting && !(bool)b_.Acting; }, "both quizzes' ends");
            Assert.Equal(answer == 0, (bool)a_.PointSolved);
            Assert.Equal(answer == 0, (bool)b_.PointSolved);
        }
        Assert.Equal(new[] { "Green(mine)", "Blue" }, (string[])a_.QuizMarks(0));
        Assert.Equal(new[] { "Green", "Blue(mine)" }, (string[])b_.QuizMarks(0));
    }
}
