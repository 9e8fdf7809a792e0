/*
 * Cubic easing with f(0)=0, f(1)=1 and slope Coef at both ends; A and B are derived from Coef to
 * pin those ends.
 */
using System;

using UnityEngine;


[Serializable]
public class OrbitEasyTimeFunc : OrbitTimeFunc {


	[SerializeField]
	public float coef_	= default;



	public OrbitEasyTimeFunc( float coef = 1.0f ) {
		Coef = coef;
	}

	public float Coef {
		get { return coef_; }
		set { coef_ = value; }
	}

	public float A {
		get{ return 2.0f * C - 2.0f; }
	}

	public float B {
		get{ return -1.5f * A; }
	}

	public float C {
		get{ return coef_;}
	}



	public override float TimeFunc( float normalizedTime ) {
		float x = normalizedTime;
		float x2 = x * x;
		float x3 = x2 * x;

		// E.g. Coef 0 gives A=-2, B=3, the smoothstep 3x²−2x³; Coef 1 gives A=B=0, plain linear.
		return A * x3 + B * x2 + C * x;
	}


}
