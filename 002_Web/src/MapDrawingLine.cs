/*
 * Line-effect kinds for map drawing; zero means none, with B variants.
 */
using UnityEngine;

public enum MapDrawingLine
{
	None = 0,
	IntensiveLines	= 1,
	IntensiveLinesB	= 2,
	SpeedLines		= 3,
	SpeedLinesB		= 4
}
