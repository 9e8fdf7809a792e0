using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>
/// A mission judged from the quest's progress: achieved at its threshold, updated on progress.
/// </summary>
public class MissionJudgeTests
{
    [Fact]
    public void DistanceMissionIsAchievedAtItsThresholdAndUpdatedOnlyPerQuarter()
    {
        var walk = Mission(MissionClearType.MoveDistance, 1000, 240);

        Assert.Equal(MissionState.Updated, MissionAchieveJudge.CheckState(walk, Game(260f)));
        Assert.Equal(MissionState.None, MissionAchieveJudge.CheckState(walk, Game(249f)));
        Assert.Equal(MissionState.Achieved, MissionAchieveJudge.CheckState(walk, Game(1000f)));
        Assert.Equal(MissionState.None, MissionAchieveJudge.CheckState(null, Game(1000f)));

        // Count missions report any increase.
        var zenny = Mission(MissionClearType.Zenny, 1000, 240);
        Assert.True(MissionAchieveJudge.CheckUpdateAmount(zenny, 241));
        Assert.False(MissionAchieveJudge.CheckUpdateAmount(zenny, 240));
    }

    static MissionData Mission(MissionClearType type, int threshold, int current)
    {
        // The master row as the Mission bundle would hold it (the shipped data has no missions).
        var master = (MissionMasterData)RuntimeHelpers.GetUninitializedObject(typeof(MissionMasterData));
        Field(master, "id_", 1);
        Field(master, "clearType_", type);
        Field(master, "clearConditionThreshold_", threshold);
        var mission = (MissionData)System.Activator.CreateInstance(typeof(MissionData), BindingFlags.NonPublic | BindingFlags.Instance,
            null, new object[] { master, MissionType.Main, null }, null);
        mission.CurrentValue = current;
        return mission;
    }

    static QuestGameData Game(float moveMeter)
    {
        var game = (QuestGameData)RuntimeHelpers.GetUninitializedObject(typeof(QuestGameData));
        Field(game, "moveMeter_", moveMeter);
        return game;
    }

    static void Field(object o, string name, object value)
    {
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
    }
}
