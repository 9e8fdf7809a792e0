/*
 * Orbit whose tangent component is zero before the threshold time and the edge's direction from
 * then on.
 */
using System;

using UnityEngine;


[Serializable]
public class WarpOrbit : Orbit2DNoOption {


	[SerializeField]
	private float threshold_	= default;



	public WarpOrbit( float normalizedThresholdTime = 0 ) {
		threshold_ = normalizedThresholdTime;
	}



	protected override Vector2 TangentFunc( OrbitEdge edge, Vector2 lastPos, float normalizedTime ) {

		// E.g. threshold 0.5: time 0.4 gives zero, 0.5 gives the direction; the default 0 moves
		// from the start.
		if ( normalizedTime < threshold_ ) {
			return Vector2.zero;
		}

		return edge.GetDirection();
	}


}
