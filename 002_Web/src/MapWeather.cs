/*
 * Map weather kinds, with None at zero.
 */
using UnityEngine;

public enum MapWeather
{
	None  = 0,
	Rainy = 1,
	Windy = 2,
	Snowy = 3
}
