using UnityEngine;

/// <summary>
/// An orbit's axis functions: how far along (X) and across (Y) the edge at normalized time p.
/// </summary>
public abstract class AxisFunc : OrbitAxisCalculator
{
  public abstract float XAxisFunc(float p);
  public abstract float YAxisFunc(float p);

  public static float Linear(float p)
  {
    return p;
  }

  public static float Zero(float p)
  {
    return 0f;
  }

  /// <summary>
  /// 0 at both ends and 1 at p = 0.5.
  /// </summary>
  public static float ParaboraUp(float p)
  {
    return 4f * p * (1f - p);
  }
}
