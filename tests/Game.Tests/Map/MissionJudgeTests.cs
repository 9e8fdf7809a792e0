/*
 * Judges quest 1002's shipped missions against minimal game data: a distance mission reports an
 * update, nothing, or achievement depending on the distance walked; a null mission reports
 * nothing; and a count mission reports any increase.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>
/// A shipped mission (quest 1002's) judged from the quest's progress: achieved at its threshold, updated on progress.
/// </summary>
[Collection("Engine")]
public class MissionJudgeTests
{
    public MissionJudgeTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void DistanceMissionIsAchievedAtItsThresholdAndUpdatedOnlyPerQuarter()
    {
        var missions = new QuestMissionHolder(QuestMasterData.Load(1002));
        // Walk 1000 m.
        var walk = Mission(missions, 1, 240);

        // With 240 m already recorded toward 1000 m, 260 passes the 250 m quarter mark while 249
        // does not.
        Assert.Equal(MissionState.Updated, MissionAchieveJudge.CheckState(walk, Game(260f)));
        Assert.Equal(MissionState.None, MissionAchieveJudge.CheckState(walk, Game(249f)));
        Assert.Equal(MissionState.Achieved, MissionAchieveJudge.CheckState(walk, Game(1000f)));
        Assert.Equal(MissionState.None, MissionAchieveJudge.CheckState(null, Game(1000f)));

        // Count missions report any increase (collect 1000 zenny).
        var zenny = Mission(missions, 2, 240);
        Assert.True(MissionAchieveJudge.CheckUpdateAmount(zenny, 241));
        Assert.False(MissionAchieveJudge.CheckUpdateAmount(zenny, 240));
    }

    static MissionData Mission(QuestMissionHolder missions, int id, int current)
    {
        var mission = missions.GetMissionOrDefault(id);
        mission.CurrentValue = current;
        return mission;
    }

    static QuestGameData Game(float moveMeter)
    {
        // GetUninitializedObject runs no constructor, so only the private moveMeter_ set by
        // reflection carries a value.
        var game = (QuestGameData)RuntimeHelpers.GetUninitializedObject(typeof(QuestGameData));
        game.GetType().GetField("moveMeter_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, moveMeter);
        return game;
    }
}
