using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// A path from an edge's Start to its Dest: the position at normalized time t is
/// Start + TangentFunc (along the edge) + NormalFunc (across it). Calc gives one position per
/// frame, so a coroutine that moves an object by each point and yields follows the path in time.
/// </summary>
[Serializable]
public abstract class Orbit2D {


	/// <summary>
	/// Straight from Start to Dest.
	/// </summary>
	public static readonly Orbit2D Direct	= new Orbit2DNoOption();



	public IEnumerable<Vector2> Calc( OrbitEdge edge, float time ) {
		return Calc( edge, OrbitTimeFunc.Linear, time );
	}

	/// <summary>
	/// One point per frame over time seconds of Time.deltaTime, the last exactly at t = 1.
	/// </summary>
	public IEnumerable<Vector2> Calc( OrbitEdge edge, OrbitTimeFunc timeFunc, float time ) {
		var position	= CreatePositionFunc( edge, timeFunc, time );
		var lastPos		= edge.Start;
		float elapsed	= 0f;
		while ( true ) {
			elapsed += Time.deltaTime;
			float t = time > 0f ? Mathf.Clamp01( elapsed / time ) : 1f;
			lastPos = position( lastPos, timeFunc.TimeFunc( t ) );
			yield return lastPos;
			if ( t >= 1f ) {
				yield break;
			}
		}
	}

	/// <summary>
	/// Pairs each point with the angle in degrees of the move that reached it (null while it has
	/// not moved). The art faces left; reverse means it is flipped to face right.
	/// </summary>
	public static IEnumerable<Pair<Vector2, float?>> CalculateWithRotate( IEnumerable<Vector2> orbit, bool reverse ) {
		Vector2? last = null;
		foreach ( var pos in orbit ) {
			float? angle = null;
			if ( last.HasValue && ( pos - last.Value ).sqrMagnitude > 0f ) {
				var dir = pos - last.Value;
				angle = Mathf.Atan2( dir.y, dir.x ) * Mathf.Rad2Deg + ( reverse ? 0f : 180f );
			}
			last = pos;
			yield return new Pair<Vector2, float?>( pos, angle );
		}
	}

	/// <summary>
	/// The position function of one Calc run.
	/// </summary>
	protected virtual Func<Vector2, float, Vector2> CreatePositionFunc( OrbitEdge edge, OrbitTimeFunc timeFunc, float time ) {
		return ( lastPos, t ) => GetPosition( edge, lastPos, t, false );
	}

	protected virtual Vector2 GetPosition( OrbitEdge edge, Vector2 lastPos, float normalizedTime, bool reverseNormal ) {
		var normal = NormalFunc( edge, lastPos, normalizedTime );
		return edge.Start + TangentFunc( edge, lastPos, normalizedTime ) + ( reverseNormal ? -normal : normal );
	}

	protected virtual Vector2 TangentFunc( OrbitEdge edge, Vector2 lastPos, float normalizedTime ) {
		return edge.GetDirection() * normalizedTime;
	}

	protected virtual Vector2 NormalFunc( OrbitEdge edge, Vector2 lastPos, float normalizedTime ) {
		return Vector2.zero;
	}


}
