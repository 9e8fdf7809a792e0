/*
 * Keeps every map pixel's colour as it is: ConvertFromColor is the identity and Product2Color
 * returns Product directly, so the stored data is the full-colour image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Location   = GoogleMapAPIv2.Location;
using ZoomLevel  = GoogleMapAPIv2.ZoomLevel;
using MapBBox    = GoogleMapAPIv2.MapBBox;
using JpnTextHit = GoogleMapAPIv2.JpnTextHit.JpnTextHit;

/// <summary>
/// マップ上の色情報を色情報で保持する
/// </summary>
public class ScraperColor : ScraperBase<Color32>
{
	public ScraperColor(LANBEVOView view, Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) : base(view, centerLocation, zoomLevel, latiSideMeter, longSideMeter)
	{}
	
	protected override Color32 ConvertFromColor(Color32 color)
	{
		return color;
	}

	public override IEnumerable<Color32> Product2Color()
	{
		return Product;
	}
}
