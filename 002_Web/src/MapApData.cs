/*
 * Holds one action point's unique id, master data, bound variable id and location. IsPlaced is
 * true once a location that is not null is set.
 */
using UnityEngine;

public class MapApData
{
	public ActionPointMasterData master_;
	public MapApData( int uniqId, ActionPointMasterData master, int variableId, Location location ) 
	{
		UniqId = uniqId;
		master_ = master;
		Set( variableId, location );
	}

	public int UniqId { get; private set; }
	public int VariableId { get; private set; }
	public Location LatLon { get; private set; }

	public bool IsPlaced{ get { return !LatLon.IsNull(); } }

	public void Set( int variableId, Location location )
	{
		VariableId = variableId;
		LatLon = location;
	}

	public void SetLocation( Location latlon )
	{
		LatLon = latlon;
	}

	public void SetVariable( int variableId )
	{
		VariableId = variableId;
	}
}
