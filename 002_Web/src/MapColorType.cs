using UnityEngine;

/// <summary>
/// The underlying type is byte, and the values are implicit, so inserting an entry shifts all later
/// ones.
/// </summary>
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
};
