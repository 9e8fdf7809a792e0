/*
 * Axis function for an instant jump: x steps from 0 to 1 at the threshold, and the tangent is the
 * destination point itself.
 */
using UnityEngine;

public class WarpAxisFunc : AxisFunc
{
  private readonly float threashold_;
  public WarpAxisFunc(float threashold = 0.0f)
  {
    threashold_ = threashold;
  }

  public override float XAxisFunc(float p)
  {
    // At the default threshold of 0, p = 0 already gives 1.
    return (p < threashold_ ? 0 : 1);
  }

  public override float YAxisFunc(float p)
  {
    return Zero(p);
  }

  public override Vector2 TangentFunc(OrbitEdge edge, Vector2 currentPos, float normalizedTime)
  {
    return edge.Dest;
  }

  public override Vector2 NormalFunc(OrbitEdge edge, Vector2 currentPos, float normalizedTime)
  {
    return Vector2.zero;
  }
}
