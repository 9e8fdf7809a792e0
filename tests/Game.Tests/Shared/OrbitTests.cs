using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OrbitTests
{
    [Fact]
    public void JumpGivesOnePointPerFrameAndLandsOnTheDestination()
    {
        EngineLoop.Reset();
        EngineLoop.Step();
        var edge = new OrbitEdgeConstant(Vector2.zero, new Vector2(6f, 0f));
        var points = new List<Vector2>();
        foreach (var p in new JumpOrbit(2f).Calc(edge, 0.5f))
        {
            points.Add(p);
            EngineLoop.Step();
        }

        Assert.InRange(points.Count, 29, 31);
        Assert.Equal(edge.Dest, points.Last());
        Assert.Equal(2f, points.Max(p => p.y), 1);
        var rotations = Orbit2D.CalculateWithRotate(points, true).Select(p => p.Second).ToList();
        Assert.Null(rotations[0]);
        Assert.True(rotations[1] > 0f && rotations.Last() < 0f);
    }
}
