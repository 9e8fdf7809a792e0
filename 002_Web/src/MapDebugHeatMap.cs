/*
 * Empty MonoBehaviour holding only a parameterless constructor.
 */
using UnityEngine;


public class MapDebugHeatMap : MonoBehaviour
{
	public MapDebugHeatMap()
	{
	}
}
