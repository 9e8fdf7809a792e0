/*
 * Stores each map pixel as a MapColorType by matching its colour against mapColorList_, and maps
 * values back to colours through mapColorTable_.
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
/// マップ上の色情報を列挙型で保持する
/// </summary>
public class ScraperEnum : ScraperBase<MapColorType>
{
	public ScraperEnum(LANBEVOView view, Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) : base(view, centerLocation, zoomLevel, latiSideMeter, longSideMeter)
	{}

	public override IEnumerable<Color32> Product2Color()
	{
		// The dictionary indexer throws KeyNotFoundException for a value with no table entry.
		return Product.Select(b => MapColorTypeEx.mapColorTable_[b]);
	}

	protected override MapColorType ConvertFromColor(Color32 color)
	{
		// Duplicate colours resolve to the lower index: 0x78,0x68,0x54 sits at 1 and 3 and always
		// yields (MapColorType)1.
		for (var i = 0; i < MapColorTypeEx.mapColorList_.Length; ++i)
		{
			if (Color32Ex.Equal24(MapColorTypeEx.mapColorList_[i], color))
			{
				return (MapColorType)i;
			}
		}

		return MapColorType.Unknown;
	}
}
