using System;
using AlneTec;

namespace App.Serialization
{
	internal static class ObjectExt
	{
		/// <summary>
		/// Vectors count as equal when the squared distance is below VectorThreshold, rotations
		/// when the angle between them in degrees is below QuaternionThreshold, floats when they
		/// differ by less than FloatThreshold; anything else by Equals.
		/// </summary>
		public static bool ObjectIsSameWithImprecision(object one, object other)
		{
			if (one == null || other == null)
			{
				return one == other;
			}
			if (one is UnityEngine.Vector3 && other is UnityEngine.Vector3)
			{
				UnityEngine.Vector3 a = (UnityEngine.Vector3)one;
				UnityEngine.Vector3 b = (UnityEngine.Vector3)other;
				float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
				return dx * dx + dy * dy + dz * dz < NormerelNetwork.VectorThreshold;
			}
			if (one is UnityEngine.Quaternion && other is UnityEngine.Quaternion)
			{
				UnityEngine.Quaternion a = (UnityEngine.Quaternion)one;
				UnityEngine.Quaternion b = (UnityEngine.Quaternion)other;
				double dot = Math.Min(1.0, Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w));
				return 2.0 * Math.Acos(dot) * 180.0 / Math.PI < NormerelNetwork.QuaternionThreshold;
			}
			if (one is float && other is float)
			{
				return Math.Abs((float)one - (float)other) < NormerelNetwork.FloatThreshold;
			}
			return one.Equals(other);
		}
	}
}
