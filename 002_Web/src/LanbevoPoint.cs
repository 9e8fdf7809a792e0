/*
 * Integer screen point whose arrays are pinned and passed to the native coordinate conversions.
 */
using UnityEngine;

public struct LanbevoPoint {
  public int x_, y_;
  public LanbevoPoint(int x = 0, int y = 0) {
    x_ = x;
    y_ = y;
  }
  public LanbevoPoint(Point<int> p) : this(p.x_, p.y_) { }
  public Vector2 ToVector2() { return new Vector2(x_, y_); }
}
