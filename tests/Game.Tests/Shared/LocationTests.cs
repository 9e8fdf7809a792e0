/*
 * Checks area-mesh geometry around a fixed coordinate. The mesh centre maps back to the same mesh
 * code and lies half a side from a corner on each axis. A 1000 m playable region spans 1000 m each
 * way, and a move of (300, -400) m lands 500 m away.
 */
using System;
using GoogleMapAPIv2;
using Xunit;

public class LocationTests
{
    [Fact]
    public void MeshCenterLiesInItsMeshAndRegionCornersAreItsSize()
    {
        var shinjuku = new Location(35.690921, 139.700258);
        var mesh = new AreaMesh(shinjuku, 4);
        var center = mesh.ToCenterLocation();
        var corners = mesh.SquareLocations();
        var half = corners[0].DistanceToLocation(corners[1]) / 2f;

        Assert.Equal(mesh.MeshCode, new AreaMesh(center, 4).MeshCode);
        Assert.Equal(half.x, corners[0].DistanceToLocation(center).x, 2);
        Assert.Equal(half.y, corners[0].DistanceToLocation(center).y, 2);
        Assert.InRange(half.magnitude, 1f, 100f);

        var region = new PlayableRegion(shinjuku, 1000f, 15f);
        var size = region.Min.DistanceToLocation(region.Max);
        Assert.Equal(1000f, size.x, 0);
        Assert.Equal(1000f, size.y, 0);
        Assert.Equal(500f, Location.DistanceMeter(shinjuku, shinjuku.MovedMeterLocation(new UnityEngine.Vector2(300f, -400f))), 2);
    }
}
