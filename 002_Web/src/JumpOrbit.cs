/*
 * Orbit whose normal offset lifts the path by JumpLength scaled by AxisFunc.ParaboraUp of
 * normalized time.
 */
using System;

using UnityEngine;


[Serializable]
public class JumpOrbit : Orbit2DNoOption {


	[SerializeField]
	private float jumpLength_	= default;



	public JumpOrbit( float jumpLength ) {
		JumpLength = jumpLength;
	}

	public float JumpLength {
		get{ return jumpLength_; }
		set{ jumpLength_ = value; }
	}



	protected override Vector2 NormalFunc( OrbitEdge edge, Vector2 lastPos, float normalizedTime ) {
		// World up is used instead of the edge normal, so the lift stays vertical whatever the
		// edge's slope.
		return Vector2.up * JumpLength * AxisFunc.ParaboraUp( normalizedTime );
	}


}
