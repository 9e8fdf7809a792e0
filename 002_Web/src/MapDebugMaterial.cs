/*
 * DebugPage subclass declaring only an empty constructor.
 */
using UnityEngine;

public class MapDebugMaterial : DebugPage
{
	public MapDebugMaterial()
	{
	}
}
