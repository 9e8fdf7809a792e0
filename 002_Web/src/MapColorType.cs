/*
 * Byte-sized map colour categories numbered from StateRoad at 0 to Unknown at 18; the Str aliases
 * share the first seventeen values.
 */
using UnityEngine;

public enum MapColorType : byte
{
	StateRoad,
	Tunnel,
	OtherRoad,
	RailTrack,
	Station,
	RailCross,
	GreenArea,
	WaterFront,
	Buliding,
	Other,
	FootBridge,
	SeparatingZone,
	NarrowWay,
	FreeWayUp,
	CapitalFreeWayUp,
	FootWay,
	StepWay,
	None,
	Unknown,
	// The scrapers' names: the colours of MapColorTypeEx.mapColorList_ in order, and the background.
	Str00Small = StateRoad,
	Str01 = Tunnel,
	Str02 = OtherRoad,
	Str03 = RailTrack,
	Str04 = Station,
	Str05 = RailCross,
	Str06 = GreenArea,
	Str07 = WaterFront,
	Str08 = Buliding,
	Str09 = Other,
	Str10 = FootBridge,
	Str11 = SeparatingZone,
	Str12 = NarrowWay,
	Str13 = FreeWayUp,
	Str14 = CapitalFreeWayUp,
	Str15 = FootWay,
	Str16 = StepWay,
	/// <summary>
	/// BackGround equals None, 17, so ToString on 17 may return either name.
	/// </summary>
	BackGround = None,
};
