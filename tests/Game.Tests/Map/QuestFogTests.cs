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
        Assert.True(EngineLoop.RunUntil(() => fog.GetAbsorbedFogNum().Sum() > absorbed && game.PurifyPoint > purify, 10f));
        Assert.Equal(50, fog.GetFogNum().Sum() + fog.GetAbsorbedFogNum().Sum());
    }
}
