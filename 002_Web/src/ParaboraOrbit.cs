/*
 * Orbit that bows sideways off its edge: the offset follows the edge's unit normal, scaled by
 * CurveLength and by AxisFunc.ParaboraUp of normalized time.
 */
using System;

using UnityEngine;


[Serializable]
public class ParaboraOrbit : Orbit2DNoOption {


	[SerializeField]
	private float curveLength_	= default;



	public ParaboraOrbit( float curveLength ) {
		CurveLength = curveLength;
	}

	public float CurveLength {
		get{ return curveLength_; }
		set{ curveLength_ = value; }
	}



	protected override Vector2 NormalFunc( OrbitEdge edge, Vector2 currentPos, float normalizedTime ) {
		Vector2 normal = edge.GetNormalizedNormal();
		Vector2 curveVec = normal * CurveLength;
		// A negative CurveLength bends the path to the opposite side of the edge.
		curveVec *= AxisFunc.ParaboraUp( normalizedTime );

		return curveVec;
	}


}
