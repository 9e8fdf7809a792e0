using System;

using UnityEngine;


/// <summary>
/// A range of floats that can give a random value inside it.
/// </summary>
[Serializable]
public class MinMaxRange {


	[SerializeField]
	private float min_	= default;

	[SerializeField]
	private float max_	= default;



	public MinMaxRange( float min, float max ) {
		min_ = min;
		max_ = max;
	}



	public float Range() {
		return RandomUtility.Range( min_, max_ );
	}


}
