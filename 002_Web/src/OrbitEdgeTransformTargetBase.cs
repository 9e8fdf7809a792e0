using UnityEngine;


/// <summary>
/// Start is fixed; Dest is the target's position, read on every access so the edge follows it.
/// </summary>
public class OrbitEdgeTransformTargetBase : OrbitEdge
{
  private Vector2 start_;
  private Transform target_;

  public OrbitEdgeTransformTargetBase(Vector2 start, Transform target)
  {
    start_ = start;
    target_ = target;
  }

  public override Vector2 Start
  {
    get
    {
      return start_;
    }
  }

  public override Vector2 Dest
  {
    get
    {
      return target_.GetPos2D();
    }
  }
}
