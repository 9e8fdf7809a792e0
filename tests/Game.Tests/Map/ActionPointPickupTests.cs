using System.Collections.Generic;
using System.Linq;
using GoogleMapAPIv2;
using UnityEngine;
using Xunit;

/// <summary>
/// Action points picked from candidate points weighted by the heat map, with the shipped quest's two points.
/// </summary>
[Collection("Engine")]
public class ActionPointPickupTests
{
    public ActionPointPickupTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void MustPlacePointsSpreadApartAndOthersFillTheBudgetFromCandidatesInside()
    {
        var center = new Location(35.690921, 139.700258);
        var region = new PlayableRegion(center, 1000f, 15f);
        var candidates = new List<Location>();
        for (int x = -12; x <= 12; x++)
            for (int y = -12; y <= 12; y++)
                candidates.Add(center.MovedMeterLocation(new Vector2(x * 40f, y * 40f)));
        var outside = center.MovedMeterLocation(new Vector2(900f, 900f));
        candidates.Add(outside);

        var heat = new HeatMapData();
        AssetHostFixture.Run(heat.LoadWeights(region.BigBlockRange().Select(b => (int)b).ToArray(), null));

        // The option as a quest builds it: from the shipped quest's game data and the map parameters.
        var game = new QuestGameData(new QuestStartDataFromSally(QuestMasterData.Load(1001), new List<QuestCharacterData>(), 1, null));
        var option = new ActionPointUtility.PickApOption(game, MapParameterMasterData.Load());

        var aps = ActionPointMasterData.LoadAll(1001);
        var picked = ActionPointUtility.PickupActionPoints(region, new CandidatePointDataSet(candidates), aps, option, heat);

        var need = picked.Single(a => a.MasterData.IsNeedMissionEnable).Locations;
        var rest = picked.Single(a => !a.MasterData.IsNeedMissionEnable).Locations;
        // The must-place point stands once in each of the four sub-regions, each two at least the need interval apart.
        Assert.Equal(4, need.Count);
        Assert.All(Pairs(need), d => Assert.True(d >= option.SqrNeedApIntervalMeter - 1f));
        // The others fill the budget left over.
        Assert.Equal(option.MaxApNum - 4, rest.Count);
        var all = need.Concat(rest).ToList();
        Assert.Equal(all.Count, all.Distinct().Count());
        Assert.All(all, l => Assert.True(region.Contain(l)));
        Assert.DoesNotContain(outside, all);
        // Candidates are thinned so no two placed points stand closer than the AP interval.
        Assert.All(Pairs(all), d => Assert.True(d >= option.SqrApIntervalMeter - 1f));
    }

    [Fact]
    public void ARoadPixelInTheLastPartlyUsedWordOfARowIsACandidate()
    {
        // 100 pixels a row take two words, the second with 36 in use; the road pixel is (80, 2).
        var bits = new ulong[2 * 5];
        bits[2 * 2 + 1] = 1ul << 16;
        Assert.Equal(new[] { 2 * 100 + 80 }, PictureWork.FindCandidates(bits, 100, 5, 2));
    }

    static IEnumerable<float> Pairs(List<Location> l)
    {
        for (int i = 0; i < l.Count; i++)
            for (int j = i + 1; j < l.Count; j++)
                yield return l[i].SqrDistanceToLocation(l[j]);
    }
}
