/*
 * A map debug marker that, when moved for a region, places itself at one corner or at the center
 * of the big block given by bigblockId_. That id is used instead of the region passed in.
 */
using System;
using UnityEngine;

[Serializable]
public class MapDebugBigBlockCorner : MapDebugRegionCorner
{
	public long bigblockId_ = -1;

	protected override void Move(PlayableRegion region)
	{
		// A negative id, including the default of -1, leaves the marker where it is.
		if(bigblockId_ < 0)
		{
			return;
		}

		var location = Location.null_;
		var region2 = new AreaMesh(bigblockId_, BigBlockEx.BigBlockMeshOrder);
		// points[0] is used as the lower-left corner and points[1] as the upper-right corner. The
		// other two corners combine one's latitude with the other's longitude, and Center is their
		// average.
		var points = region2.SquareLocations();

		switch(corner_)
		{
			case MapDebugRegionCorner.Corner.LeftDown:
				location = points[0];
				break;
			case MapDebugRegionCorner.Corner.LeftUp:
				location = new Location(points[1].latitude_, points[0].longitude_);
				break;
			case MapDebugRegionCorner.Corner.RightDown:
				location = new Location (points[0].latitude_, points[1].longitude_);
				break;
			case MapDebugRegionCorner.Corner.RightUp:
				location = points[1];
				break;
			case MapDebugRegionCorner.Corner.Center:
				location = (points[0] + points[1]) / 2.0f;
				break;
		}
		transform.SetPos2D(MapField.Instance.Location2Unit(location));
	}
}
