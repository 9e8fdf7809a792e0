/*
 * Cubic easing from f(0)=0 to f(1)=1 with starting slope coef_ and its inflection point at x = t_.
 */
using System;

using UnityEngine;


[Serializable]
public class OrbitEasyTimeFunc2 : OrbitTimeFunc {


	[SerializeField]
	public float coef_	= default;

	[SerializeField]
	public float t_	= default;



	public OrbitEasyTimeFunc2() {
	}



	public float A {
		// The denominator is zero when t_ is 1/3, so t_ must avoid that value.
		get{ return (1.0f - C) / (1.0f - 3.0f * t_); }
	}

	public float B {
		get{ return -3.0f * A * t_; }
	}

	public float C {
		get{ return coef_;}
	}



	public override float TimeFunc( float normalizedTime ) {
		float x = normalizedTime;
		float x2 = x * x;
		float x3 = x2 * x;

		// E.g. coef_ 0, t_ 0.5: A = -2, B = 3, giving 3x²−2x³.
		return A * x3 + B * x2 + C * x;
	}


}
