/*
 * Checks motion that advances one engine frame at a time. A jump orbit yields one point per step
 * until it lands on its destination. A gradual bar eases its value, and its image fill with it,
 * toward a new target over its animation time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class MotionTests
{
    [Fact]
    public void JumpGivesOnePointPerFrameAndLandsOnTheDestination()
    {
        EngineLoop.Reset();
        EngineLoop.Step();
        // A 0.5 second jump along a 6 unit edge that peaks at height 2; the point count allows one
        // frame either side of 30.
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
        // The first point gets no rotation, the rising points tilt positive and the last, falling
        // point tilts negative.
        Assert.Null(rotations[0]);
        Assert.True(rotations[1] > 0f && rotations.Last() < 0f);
    }

    [Fact]
    public void GaugeEasesToItsNewValueOverItsAnimationTime()
    {
        EngineLoop.Reset();
        var go = new GameObject("Gauge");
        var image = go.AddComponent<Image>();
        var bar = go.AddComponent<GradualBar>();
        bar.AnimationSec = 0.5f;
        bar.Initialize(0f, 100f, Interp.Type.EaseOut, false);
        bar.SetAnimValue(50f);

        // After 10 frames the ease-out is partway and the fill equals value over the 0 to 100
        // range. Another 30 frames outlast the 0.5 s animation, so the bar ends on 50.
        EngineLoop.RunFrames(10);
        Assert.InRange(bar.Value, 20f, 49f);
        Assert.Equal(bar.Value / 100f, image.fillAmount, 4);
        EngineLoop.RunFrames(30);
        Assert.Equal(50f, bar.Value);
        Assert.Equal(0.5f, image.fillAmount, 4);
    }
}
