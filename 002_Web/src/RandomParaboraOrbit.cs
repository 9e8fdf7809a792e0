/*
 * Sideways parabolic orbit with a random bend: CreateOption draws a float from Range, and
 * NormalFunc scales the edge's unit normal by AxisFunc.ParaboraUp of normalized time and by its
 * float option.
 */
using System;

using UnityEngine;


[Serializable]
public class RandomParaboraOrbit : Orbit2D<float> { 


	[SerializeField]
	private MinMaxRange range_	= default;



	public RandomParaboraOrbit( float min = 0, float max = 1 ) {
		Range = new MinMaxRange( min, max );
	}

	public MinMaxRange Range {
		get{ return range_; }
		set{ range_ = value; }
	}



	protected override float CreateOption( OrbitEdge edge, OrbitTimeFunc timeFunc, float time ) {
		return Range.Range();
	}

	protected override Vector2 NormalFunc( OrbitEdge edge, Vector2 currentPos, float normalizedTime, float option ) {
		// A negative option bends the path to the other side of the edge.
		return edge.GetNormalizedNormal() * AxisFunc.ParaboraUp( normalizedTime ) * option;
	}


}
