/*
 * Reports whether any of a quaternion's four components is NaN or positive or negative infinity.
 */
using UnityEngine;


public static class QuaternionEx {


	public static bool IsNaNOrInfinity( this Quaternion q ) {
		bool isInvalid =
			float.IsNaN( q.x ) || float.IsNaN( q.y ) || float.IsNaN( q.z ) || float.IsNaN( q.w ) ||
			float.IsInfinity( q.x ) || float.IsInfinity( q.y ) || float.IsInfinity( q.z ) || float.IsInfinity( q.w );

		return isInvalid;
	}


}
