/*
 * Shared base for local map caches, holding the action, party, quest status, locations, queued
 * mission ids and BGM names. Mutators call RequestSave, which only sets a flag. SaveIfRequested
 * later calls the subclass's Save once and clears the flag, so several changes in a row cost a
 * single write.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public abstract class MapLocalCacheDataBase
{
	#region variables
	[SerializeField]
	MapActionCacheData action_ = new MapActionCacheData();
	
	[SerializeField]
	LocationCacheData lastApTapLocation_;		// 最後にAPをタップした場所

	[SerializeField]
	MapLocalPartyCacheData party_ = new MapLocalPartyCacheData();

	[SerializeField]
	QuestStatusCacheData questStatus_ = new QuestStatusCacheData();

	[SerializeField]
	LocationCacheData baseLocation_;

	[SerializeField]
	List<int> missionIdsOnLuaQueue_ = new List<int>();

	[SerializeField]
	string playBgmName_	= string.Empty;

	[SerializeField]
	string resetBgmName_	= string.Empty;
	#endregion	variables

	#region accessor
	public string SavePassword { get; set; }

	public MapActionCacheData Action { get { return action_; } }

	/// <summary>
	/// The setter converts the location into a LocationCacheData and requests a save; the getter
	/// converts it back on every read.
	/// </summary>
	public Location LastApTapLocation { get { return lastApTapLocation_.ToLocation(); } set { lastApTapLocation_ = LocationCacheData.Create(value); RequestSave(); } }	// 最後にAPをタップした場所

	public MapLocalPartyCacheData Party { get { return party_; } private set { party_ = value; } }

	public QuestStatusCacheData QuestStatus { get { return questStatus_; } }

	public LocationCacheData BaseLocation { get { return baseLocation_; } private set { baseLocation_ = value; } }

	public List<int> MissionIdsOnLuaQueue { get { return missionIdsOnLuaQueue_; } private set { missionIdsOnLuaQueue_ = value; } }

	public string PlayBgmName{ get { return playBgmName_; } set { playBgmName_ = value; } }

	public string ResetBgmName{ get { return resetBgmName_; } set { resetBgmName_ = value; } }

	/// <summary>
	/// Dirty flag set by RequestSave and cleared only after Save returns.
	/// </summary>
	bool SaveRequest { get; set; }
	#endregion	accessor

	#region constructor
	protected MapLocalCacheDataBase()
	{
	}
	#endregion	constructor

	#region methods
	public void RequestSave()
	{
		SaveRequest = true;
	}

	public virtual void SetMapPartyData(List<QuestCharacterData> partyList)
	{
		Party.UpdateCache(partyList);
		RequestSave();
	}

	public virtual void SetMapRegion(Location baseLocation)
	{
		BaseLocation = LocationCacheData.Create(baseLocation);
		RequestSave();
	}

	public virtual void SetMapData()
	{
		QuestStatus.SetData();
		RequestSave();
	}

	protected abstract void Save();

	/// <summary>
	/// If Save throws, the flag stays set and the next call tries again.
	/// </summary>
	public void SaveIfRequested()
	{
		if (SaveRequest)
		{
			Save();
			SaveRequest = false;
		}
	}
	#endregion	methods
}
