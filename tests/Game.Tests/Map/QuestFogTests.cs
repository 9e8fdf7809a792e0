using System.Linq;
using UnityEngine;
using Xunit;

public partial class QuestFlowTests
{
    /// <summary>
    /// Quest 1002's fog covers the map away from the player's radar; walking to a fog absorbs it into the purify gauge.
    /// </summary>
    [Fact]
    public void FogClearsAsThePlayerWalks()
    {
        Begin(Sally(1002));
        UntilMovable();
        var fog = FogManager.Instance;
        // Half (density 50) of the map parameter's 100 fogs; those at the radar's edge are absorbed where the player stands.
        Assert.Equal(50, fog.GetFogNum().Sum() + fog.GetAbsorbedFogNum().Sum());
        EngineLoop.RunUntil(() => false, 2f);
        var game = MapBody.GetGameData();
        var absorbed = fog.GetAbsorbedFogNum().Sum();
        var purify = game.PurifyPoint;

        // The player zooms the map out and walks to the nearest fog shown.
        MapField.NormalizedZoom = 0f;
        EngineLoop.RunUntil(() => false, 1f);
        Vector2 gps = GpsPoint.Instance.transform.localPosition;
        var nearest = fog.transform.Cast<Transform>().Where(f => f.gameObject.activeSelf).Select(f => (Vector2)f.localPosition - gps).OrderBy(d => d.magnitude).First();
        var walked = start_.MovedMeterLocation(nearest * fog.FogGridRegion.LocalUnit2Meter(1f));
        GpsDevice.SetFix((float)walked.latitude_, (float)walked.longitude_, 5f);
        // Until the absorbed fogs have all flown to the gauge (a fog in flight is in neither count).
        Assert.True(EngineLoop.RunUntil(() => fog.GetAbsorbedFogNum().Sum() > absorbed && fog.GetFogNum().Sum() + fog.GetAbsorbedFogNum().Sum() == 50, 10f));
        // Each absorbed fog adds its points to the purify gauge, which stops at its max (the edge's fogs may fill it before the walk).
        Assert.Equal(Mathf.Min(purify + MapBody.Parameter.FogPurifyPoints[0] * (fog.GetAbsorbedFogNum().Sum() - absorbed), game.PurifyPointMax), game.PurifyPoint);
    }
}
