/*
 * Feeds MapField's start position, uniform scale and bearing into the base 2D transform sync, and
 * skips the sync while MapField is not available.
 */
using UnityEngine;

//========================================
// マップバック同期
//========================================
public class MapFieldSynchronizer : TransformSynchronizer2D
{
  public override Vector2 Position {
    get {
      return MapField.GetStartPosOrDefault();
    }
  }

  public override Vector3 LocalScale {
    get {
      var scale = MapField.GetScaleOrDefault();
      return new Vector3( scale, scale, 1f );
    }
  }

  public override float Rotate {
    get { return MapField.Bearing; }
  }

  protected override void Sync()
  {
    // ミニマップを操作している時は同期を拒絶する
    if (MapField.Available == false) return;

    base.Sync();
  }
}
