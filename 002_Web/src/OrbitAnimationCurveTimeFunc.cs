/*
 * Maps normalized time through an AnimationCurve edited in the inspector, so orbit timing can be
 * shaped by hand.
 */
using System;

using UnityEngine;


[Serializable]
public class OrbitAnimationCurveTimeFunc : OrbitTimeFunc {


	#pragma warning disable CS0414
	[SerializeField]
	private AnimationCurve animationCurve_	= new AnimationCurve();
	#pragma warning restore CS0414



	public OrbitAnimationCurveTimeFunc() {
	}



	public override float TimeFunc( float normalizedTime ) {
		// Normalized time is the curve's x; the output is not clamped, so a curve may run outside
		// 0..1.
		return animationCurve_.Evaluate( normalizedTime );
	}


}
