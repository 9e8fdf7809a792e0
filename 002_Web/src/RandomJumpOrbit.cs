using System;

using UnityEngine;


/// <summary>
/// A jump whose height is drawn from a range at the start of each run.
/// </summary>
[Serializable]
public class RandomJumpOrbit : Orbit2D<float> {


	[SerializeField]
	private MinMaxRange range_	= default;



	public RandomJumpOrbit( float min, float max ) {
		range_ = new MinMaxRange( min, max );
	}



	protected override float CreateOption( OrbitEdge edge, OrbitTimeFunc timeFunc, float time ) {
		return range_.Range();
	}

	protected override Vector2 NormalFunc( OrbitEdge edge, Vector2 currentPos, float normalizedTime, float option ) {
		return Vector2.up * option * AxisFunc.ParaboraUp( normalizedTime );
	}


}
