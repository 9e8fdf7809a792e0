using System;

using UnityEngine;


/// <summary>
/// Turns once around Dest, starting at Start, at GetRadius(t) times the starting distance.
/// </summary>
[Serializable]
public abstract class RotOrbit : Orbit2DNoOption {


	protected abstract float GetRadius( float normalizedTime );

	protected override Vector2 GetPosition( OrbitEdge edge, Vector2 lastPos, float normalizedTime, bool reverseNormal ) {
		var offset	= edge.Start - edge.Dest;
		float angle	= Mathf.Atan2( offset.y, offset.x ) + Mathf.PI * 2f * normalizedTime * ( reverseNormal ? -1f : 1f );
		return edge.Dest + VectorEx.Rad2Vector( angle ) * offset.magnitude * GetRadius( normalizedTime );
	}


}
