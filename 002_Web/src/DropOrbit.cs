/*
 * Gives drop positions: x advances linearly from Start.x, while y sits above Dest.y by the curve's
 * value.
 */
using UnityEngine;

[System.Serializable]
public class DropOrbit : Orbit2DNoOption
{
  [SerializeField]
  private AnimationCurve animationCurve_;

  public DropOrbit() : base() { }

  protected override Vector2 GetPosition(OrbitEdge edge, Vector2 lastPos, float normalizedTime, bool reverseNormal)
  {
    var dir = edge.GetDirection();
    float x = dir.x * normalizedTime + edge.Start.x;
    // A curve value of 0 lands on Dest.y; a value of 1 adds |dy|.
    float y = Mathf.Abs(dir.y) * animationCurve_.Evaluate(normalizedTime) + edge.Dest.y;
    return new Vector2(x, y);
  }
}
