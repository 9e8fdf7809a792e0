using UnityEngine;


/// <summary>
/// Dest is the end transform's position plus a fixed offset, read on every access.
/// </summary>
public class OrbitEdgeTransform : OrbitEdgeTransformTargetBase
{
  private Vector2 delta_;

  public OrbitEdgeTransform(Vector2 start, Transform end, Vector2 delta)
    : base(start, end)
  {
    delta_ = delta;
  }

  public override Vector2 Dest
  {
    get
    {
      return base.Dest + delta_;
    }
  }
}
