/*
 * Stores each map pixel as one byte: 255 where its colour matches roadColor_ and 0 otherwise.
 * ConvertFromColor is the per-pixel override of ScraperBase<byte>, and Product2Color turns the
 * bytes back into colours.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Location   = GoogleMapAPIv2.Location;
using ZoomLevel  = GoogleMapAPIv2.ZoomLevel;
using MapBBox    = GoogleMapAPIv2.MapBBox;
using JpnTextHit = GoogleMapAPIv2.JpnTextHit.JpnTextHit;

/// <summary>
/// マップ上の色情報を0か1で保持する
/// </summary>
public class ScraperByte : ScraperBase<byte>
{
	/// <summary>
	/// Taken from the table's Str02 entry, which is mapColorList_[2].
	/// </summary>
	public static readonly Color32 roadColor_ = MapColorTypeEx.mapColorTable_[MapColorType.Str02];
	public static readonly byte roadValue_  = byte.MaxValue;
	public static readonly byte otherValue_ = byte.MinValue;

	public ScraperByte(LANBEVOView view, Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) : base(view, centerLocation, zoomLevel, latiSideMeter, longSideMeter)
	{}

	protected override byte ConvertFromColor(Color32 color)
	{
		return Color32Ex.Equal24(color, roadColor_) ? roadValue_ : otherValue_;
	}

	public override IEnumerable<Color32> Product2Color()
	{
		// Any value other than 255 is drawn as black_, so non-road colours are not recovered.
		return Product.Select(
			b => b == roadValue_ ? roadColor_ : Color32Ex.black_
		);
	}
}
