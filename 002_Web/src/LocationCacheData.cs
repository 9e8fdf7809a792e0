/*
 * Serializable latitude/longitude pair that converts to and from Location, plus an extension that
 * treats a null or out-of-range cached position as invalid.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class LocationCacheData
{
	#region variables
	[SerializeField]
	double y_;

	[SerializeField]
	double x_;
	#endregion	variables

	#region accessor
	/// <summary>
	/// y_ holds the latitude and x_ holds the longitude.
	/// </summary>
	public double Latitude { get { return y_; } set { y_ = value; } }

	public double Longitude { get { return x_; } set { x_ = value; } }
	#endregion	accessor

	#region methods
	public Location ToLocation()
	{
		var result	=
		new Location(
			Latitude,
			Longitude)
		;
		return result;
	}

	public static LocationCacheData Create(Location loc)
	{
		var result	=
		new LocationCacheData{
			Latitude	= loc.latitude_,
			Longitude	= loc.longitude_,
		};

		return result;
	}
	#endregion	methods
}
public static class LocationCacheDataEx
{
	#region methods
	/// <summary>
	/// True for a null cache, or when AreaMeshMath.IsValidLocation rejects its coordinates, so
	/// callers can check both cases in one call.
	/// </summary>
	public static bool IsNullOrInValid(this LocationCacheData self)
	{
		return self == null || !AreaMeshMath.IsValidLocation(self.Latitude, self.Longitude);
	}
	#endregion	methods
}
