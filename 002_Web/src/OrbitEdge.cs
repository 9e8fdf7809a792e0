using UnityEngine;


/// <summary>
/// The two endpoints an orbit runs between.
/// </summary>
public abstract class OrbitEdge
{
  public abstract Vector2 Start { get; }
  public abstract Vector2 Dest { get; }

  /// <summary>
  /// From Start to Dest, not normalized.
  /// </summary>
  public Vector2 GetDirection()
  {
    return Dest - Start;
  }

  /// <summary>
  /// The direction turned a quarter to the left, of length 1.
  /// </summary>
  public Vector2 GetNormalizedNormal()
  {
    var dir = GetDirection();
    return new Vector2(-dir.y, dir.x).normalized;
  }
}

/// <summary>
/// Both endpoints are fixed when the edge is constructed.
/// </summary>
public class OrbitEdgeConstant : OrbitEdge
{
  private Vector2 start_;
  private Vector2 dest_;

  public OrbitEdgeConstant(Vector2 start, Vector2 dest)
  {
    start_ = start;
    dest_ = dest;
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
      return dest_;
    }
  }
}

/// <summary>
/// Start and Dest call their delegates on every read, so the edge follows endpoints that move
/// during the animation. Null delegates fail on first read.
/// </summary>
public class OrbitEdgeAny : OrbitEdge
{
  private System.Func<Vector2> destFunc_;
  private System.Func<Vector2> startFunc_;

  public OrbitEdgeAny(System.Func<Vector2> startFunc, System.Func<Vector2> destFunc)
  {
    startFunc_ = startFunc;
    destFunc_ = destFunc;
  }

  public override Vector2 Start
  {
    get
    {
      return startFunc_();
    }
  }

  public override Vector2 Dest
  {
    get
    {
      return destFunc_();
    }
  }
}

/// <summary>
/// Start stays at the value passed in, while Dest is re-evaluated on every read.
/// </summary>
public class OrbitEdgeAnyDest : OrbitEdgeAny
{
  public OrbitEdgeAnyDest(Vector2 start, System.Func<Vector2> destFunc)
    : base(() => { return start; }, destFunc)
  { }
}
