using Xunit;

[Collection("Engine")]
public class YaorozuStatusTests
{
    public YaorozuStatusTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void LevelGrowsStatsAndEnhanceRankScalesAddsAndLiftsTheLimit()
    {
        // Shipped 10001 (growth compounds in floats, so 1200 x 1.05^2 truncates to 1322): hp 1200 x1.05, strength 150 x1.05, sp 10 +1, hits 1, limit levels 20 to 60, table ENH01.
        var status = new YaorozuStatus(YaorozuMasterData.Load(10001));
        Assert.Equal(20, status.LimitLevel);
        status.SetLevel(3, true);
        Assert.Equal(new[] { 1322, 165, 13, 1 }, new[] { status.Hp, status.Strength, status.Sp, status.HitNum });

        // Rank 2 of ENH01: hp and strength +20%, sp +2, hits +1, limit level +10.
        status.EnhanceData.SetRank(2);
        status.SetLevel(1, true);
        Assert.Equal(new[] { 1440, 180, 13, 2 }, new[] { status.Hp, status.Strength, status.Sp, status.HitNum });
        status.SetLimitLevel(100);
        Assert.Equal(70, status.LimitLevel);
        status.SetLevel(90, true);
        Assert.Equal(70, status.Level);
        Assert.Equal(2, status.EnhancedRank);

        // Past the table the rank stays at the last row.
        status.EnhanceData.SetRank(9);
        Assert.Equal(2, status.EnhancedRank);
        Assert.Equal(13 + 70 - 1, status.Sp);
    }
}
