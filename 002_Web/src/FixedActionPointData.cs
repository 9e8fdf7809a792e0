/*
 * Serializable fixed action point: coordinates, attribute text, quest id and AP id.
 */
using System;

[Serializable]
public class FixedActionPointData
{
	public double latitude;

	public double longitude;

	public string attribute;

	public int quest_id;

	public int action_point_id;

	public Location Location
	{
		// A new Location is built on every access.
		get { return new Location( latitude, longitude ); }
	}
}
