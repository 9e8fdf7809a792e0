/*
 * Checks that a playable region's big-block mesh codes number one to four, all reduce to one
 * first-order mesh, and include the centre's own block.
 */
using System.Linq;
using GoogleMapAPIv2;
using Xunit;

public class GridTests
{
    [Fact]
    public void PlayableRegionCoversTheBigBlocksOfItsLand()
    {
        var shinjuku = new Location(35.690921, 139.700258);
        var blocks = new PlayableRegion(shinjuku, 1000f, 15f).BigBlockRange().ToList();

        Assert.InRange(blocks.Count, 1, 4);
        Assert.All(blocks, code => Assert.Equal(5339, AreaMeshMath.ChangeMeshOrder(code, 1)));
        Assert.Contains(new AreaMesh(shinjuku, BigBlockEx.BigBlockMeshOrder).MeshCode, blocks);

        // A point far out in open ocean gives an empty range.
        var pacific = new Location(30.5, 150.5);
        Assert.Empty(new PlayableRegion(pacific, 1000f, 15f).BigBlockRange());
    }
}
