/*
 * Drawn character kinds for the map, with zero meaning none.
 */
using UnityEngine;

public enum MapDrawingChar
{
	None = 0,
	Don = 1,
	Gogogo = 2,
	Gaan = 3,
	Ka = 4
}
