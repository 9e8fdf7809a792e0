using System;

using UnityEngine;


/// <summary>
/// An orbit that chooses an option at the start of each run (e.g. a random height) and passes it
/// to its axis functions.
/// </summary>
[Serializable]
public abstract class Orbit2D<TOption> : Orbit2D {


	protected abstract TOption CreateOption( OrbitEdge edge, OrbitTimeFunc timeFunc, float time );

	protected override Func<Vector2, float, Vector2> CreatePositionFunc( OrbitEdge edge, OrbitTimeFunc timeFunc, float time ) {
		var option = CreateOption( edge, timeFunc, time );
		return ( lastPos, t ) => edge.Start + TangentFunc( edge, lastPos, t, option ) + NormalFunc( edge, lastPos, t, option );
	}

	protected virtual Vector2 TangentFunc( OrbitEdge edge, Vector2 lastPos, float normalizedTime, TOption option ) {
		return TangentFunc( edge, lastPos, normalizedTime );
	}

	protected virtual Vector2 NormalFunc( OrbitEdge edge, Vector2 lastPos, float normalizedTime, TOption option ) {
		return NormalFunc( edge, lastPos, normalizedTime );
	}


}
