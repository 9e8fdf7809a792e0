/*
 * Holds a rectangular playable area around a center location, sized in metres, and answers
 * containment and normalized-position queries in latitude and longitude.
 */
using UnityEngine;

/// <summary>
/// プレイ可能領域クラス.
/// </summary>
public class PlayableRegion
{
	#region コンストラクタ

	/// <summary>
	/// Square variant: the same metre size is used for both sides.
	/// </summary>
	public PlayableRegion(Location center, float sizeMeter, float zoom)
		: this(center, Vector2.one * sizeMeter, zoom)
	{

	}

	public PlayableRegion(Location center, Vector2 sizeMeter, float zoom)
	{
		Center = center;
		SizeMeter = sizeMeter;
		InitZoom = zoom;

		// The rectangle comes back as [left-up, right-down]; Min takes the lower latitude and the
		// left longitude, and Max takes the upper latitude and the right longitude.
		var rc = Center.GetRectFromSideMeter(sizeMeter.y, sizeMeter.x);
		LeftUp = rc[0];
		RightDown = rc[1];

		Min = new Location(RightDown.latitude_, LeftUp.longitude_);
		Max = new Location(LeftUp.latitude_, RightDown.longitude_);
	}

	#endregion

	#region プロパティ

	public Location LeftUp { get; private set; }

	public Location LeftDown { get { return Min; } }

	public Location RightDown { get; private set; }

	public Location RightUp { get { return Max; } }

	public Location Center { get; private set; }

	public Location Min { get; private set; }

	public Location Max { get; private set; }

	public float InitZoom { get; private set; }

	public Vector2 SizeMeter { get; private set; }

	public Location SizeLocation
	{
		get { return Max - Min; }
	}

	#endregion

	#region メソッド

	public bool Contain(Location latlon)
	{
		return Contain(latlon.latitude_, latlon.longitude_);
	}

	/// <summary>
	/// The bounds are inclusive on every edge.
	/// </summary>
	public bool Contain(double latitude, double longitude)
	{
		return (Min.latitude_ <= latitude && Min.longitude_ <= longitude &&
				Max.latitude_ >= latitude && Max.longitude_ >= longitude);
	}

	/// <summary>
	/// Widens each side by the padding's latitude and longitude before the inclusive check.
	/// </summary>
	public bool Contain(Location latlon, Location padding)
	{
		return (Min.latitude_ - padding.latitude_ <= latlon.latitude_ && Min.longitude_ - padding.longitude_ <= latlon.longitude_ &&
			Max.latitude_ + padding.latitude_ >= latlon.latitude_ && Max.longitude_ + padding.longitude_ >= latlon.longitude_);
	}

	/// <summary>
	/// プレイ可能領域に対する正規化位置(左下原点)を返す.
	/// </summary>
	public Point<double> GetNormalizedPosition(Location latlon)
	{
		// With Min (35.0, 139.0), a size of (0.1, 0.2) and a point at (35.05, 139.05), the result
		// is x = 0.05 / 0.2 = 0.25 and y = 0.05 / 0.1 = 0.5; longitude maps to x.
		var localPos = latlon - this.Min;
		return new Point<double>(localPos.longitude_ / this.SizeLocation.longitude_, localPos.latitude_ / this.SizeLocation.latitude_);
	}

	public override string ToString()
	{
		return string.Format("{0}_{1}_{2}_{3}", this.Center.ToString(), this.InitZoom, this.LeftUp, this.RightDown);
	}

	#endregion
}
