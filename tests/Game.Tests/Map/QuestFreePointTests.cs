using System.Linq;
using Xunit;

public partial class QuestFlowTests
{
    /// <summary>Quest 1002's shipped free map action point (an inn, in schedule every day) is placed beside its own points.</summary>
    [Fact]
    public void FreeMapActionPointIsPlacedWithTheQuestsPoints()
    {
        Begin(Sally(1002));
        Assert.Equal(new[] { 100201, 100202, 900001 }, ActionPointManager.Instance.GetActionPoints().Select(p => p.ActionData.MasterData.id_).Distinct().OrderBy(i => i));
    }
}
