/*
 * Asset of named preset locations for the start-location page. Add keeps names unique and rejects
 * null locations, and Load returns null when the asset is not found.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuDebugStartLocationList : ScriptableObject
{
	[SerializeField] List<Place> places_;

	public List<Place> Places { get { return places_; } }

	[System.Serializable]
	public class Place
	{
		public Place(string name, Location latlon)
		{
			name_ = name;
			latlon_ = latlon;
		}

		public string name_;

		public Location latlon_;
	}

	public bool Add(Place place)
	{
		if(place.latlon_.IsNull()) { return false; }
		// A duplicate name returns false and leaves the list unchanged.
		if(Places.Any(x => x.name_ == place.name_)) { return false; }

		Places.Add(place);
		return true;
	}

	public static MenuDebugStartLocationList Load()
	{
		return DebugResourceLoader.LOAD_OR_NULL<MenuDebugStartLocationList>("MenuDebugStartLocationList");
	}
}
