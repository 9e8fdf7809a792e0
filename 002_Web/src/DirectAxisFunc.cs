/*
 * Straight-line axis function: the tangent is the whole Start-to-Dest vector scaled by
 * normalizedTime, and the normal is zero.
 */
using UnityEngine;

public class DirectAxisFunc : AxisFunc
{
  public DirectAxisFunc() { }

  public override float XAxisFunc(float p)
  {
    return Linear(p);
  }

  public override float YAxisFunc(float p)
  {
    return Zero(p);
  }

  public override Vector2 TangentFunc(OrbitEdge edge, Vector2 currentPos, float normalizedTime)
  {
    // Start (0,0), Dest (4,2) and time 0.5 give (2,1).
    return edge.GetDirection() * normalizedTime;
  }

  public override Vector2 NormalFunc(OrbitEdge edge, Vector2 currentPos, float normalizedTime)
  {
    return Vector2.zero;
  }
}
