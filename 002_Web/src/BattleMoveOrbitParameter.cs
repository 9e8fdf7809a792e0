/*
 * Keeps tuned move trajectories in a Unity asset and turns them into a lookup table. The table
 * pairs each move type with an orbit and a time function, and Orbit2DSet is that pair.
 * CreateMoveOrbitTable builds a new dictionary from the serialized fields on each call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Orbit2DSet {

  public Orbit2DSet(Orbit2D orbit, OrbitTimeFunc timeFunc) {
    Orbit = orbit;
    TimeFunc = timeFunc;
  }

  // ムーブオービット
  public Orbit2D Orbit {
    get;
    private set;
  }

  // 時間関数
  public OrbitTimeFunc TimeFunc {
    get;
    private set;
  }
}

public class BattleMoveOrbitParameter : ScriptableObject {

  // ジャンプ時間関数
  [SerializeField]
  OrbitAnimationCurveTimeFunc jumpTimeFunc_;

  // 直線時間関数
  [SerializeField]
  OrbitAnimationCurveTimeFunc directTimeFunc_;

  /// <summary>
  /// These initializers act only as defaults until the asset's serialized values override them;
  /// each number is passed to the orbit's constructor.
  /// </summary>
  [SerializeField]
  JumpOrbit shortJump_ = new JumpOrbit(1.0f);

  [SerializeField]
  JumpOrbit longJump_ = new JumpOrbit(5.0f);

  [SerializeField]
  WarpOrbit warp_ = new WarpOrbit(0.5f);

  [SerializeField]
  Orbit2D direct_ = Orbit2D.Direct;

  public BattleMoveOrbitParameter() {
  }
  
  public Dictionary<MoveType, Orbit2DSet> CreateMoveOrbitTable() {
    Dictionary<MoveType, Orbit2DSet> tbl = new Dictionary<MoveType, Orbit2DSet>();
    tbl[MoveType.ShortJump] = new Orbit2DSet(shortJump_, jumpTimeFunc_);
    tbl[MoveType.LongJump] = new Orbit2DSet(longJump_, jumpTimeFunc_);
    // Warp ignores the serialized curves and always uses the linear time function.
    tbl[MoveType.Warp] = new Orbit2DSet(warp_, OrbitTimeFunc.Linear);
    // Chained assignment: a direct move and a single step share one direct-line set object.
    tbl[MoveType.Direct] =
    tbl[MoveType.OneStep] = new Orbit2DSet(direct_, directTimeFunc_);
    return tbl;
  }
}
