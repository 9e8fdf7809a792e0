using System;

using UnityEngine;


/// <summary>
/// Runs straight while swinging across the edge: amplitude high, hz times a second.
/// </summary>
[Serializable]
public class WaveOrbit : Orbit2D<float> {


	[SerializeField]
	private float amplitude_	= default;

	[SerializeField]
	private float hz_	= default;



	public WaveOrbit( float amplitude, float hz ) {
		amplitude_ = amplitude;
		hz_ = hz;
	}



	/// <summary>
	/// The run's length in seconds.
	/// </summary>
	protected override float CreateOption( OrbitEdge edge, OrbitTimeFunc timeFunc, float time ) {
		return time;
	}

	protected override Vector2 NormalFunc( OrbitEdge edge, Vector2 currentPos, float normalizedTime, float option ) {
		return edge.GetNormalizedNormal() * amplitude_ * Mathf.Sin( Mathf.PI * 2f * hz_ * normalizedTime * option );
	}


}
