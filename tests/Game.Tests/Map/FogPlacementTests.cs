using System.Collections.Generic;
using System.Linq;
using Xunit;

public class FogPlacementTests
{
    [Fact]
    public void FogsFillDistinctCellsOutsideTheRadarUntilTheGridRunsOut()
    {
        var fogs = FogUtility.GetFogPositions(new Dictionary<FogType, int> { { FogType.Level1, 30 }, { FogType.Event1, 20 } }, 20, 3f);
        var all = fogs.Values.SelectMany(p => p).ToList();

        Assert.Equal(30, fogs[FogType.Level1].Length);
        Assert.Equal(20, fogs[FogType.Event1].Length);
        Assert.Equal(all.Count, all.Distinct().Count());
        Assert.All(all, p => Assert.True(p.x_ >= 0 && p.x_ < 20 && p.y_ >= 0 && p.y_ < 20));
        Assert.All(all, p => Assert.True(UnityEngine.Vector2.Distance(new UnityEngine.Vector2(p.x_, p.y_), new UnityEngine.Vector2(10f, 10f)) > 3f));

        // A grid under 10 cells is raised to 10 x 10: 150 asked, 100 cells, the later type gets what is left.
        var full = FogUtility.GetFogPositions(new Dictionary<FogType, int> { { FogType.Level1, 80 }, { FogType.Event1, 70 } }, 5, 0f, 0);
        Assert.Equal(80, full[FogType.Level1].Length);
        Assert.Equal(20, full[FogType.Event1].Length);

        // The event share of each level is cut off into the level's event key.
        var nums = FogUtility.FogNum(40, new[] { 100 }, 25);
        Assert.Equal(30, nums[FogType.Level1]);
        Assert.Equal(10, nums[FogType.Event1]);
    }
}
