/*
 * Base whose subclasses compute tangent and normal vectors from an edge, position and normalized
 * time.
 */
using UnityEngine;
public abstract class OrbitAxisCalculator
{
  public abstract Vector2 TangentFunc(OrbitEdge edge, Vector2 currentPos, float normalizedTime);
  public abstract Vector2 NormalFunc(OrbitEdge edge, Vector2 currentPos, float normalizedTime);
}
