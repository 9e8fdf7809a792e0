/*
 * Local save data for a single-player map quest, layered on MapLocalCacheDataBase. Setters copy
 * state from the live game (missions, quest variables, party, action points, flags) and then call
 * RequestSave, which only marks the data dirty; Save writes it as JSON with SavePassword. The
 * region setup time is kept twice, as a DateTime property and as its text form. Only the text is a
 * serialized field, so Bind must run after loading to restore the DateTime.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using Web;


[Serializable]
public class MapLocalCacheData : MapLocalCacheDataBase
{
	#region variables
	[SerializeField]
	string prevMapRegionSetUpTimeText_;   // 前回の fogMap.SetUpMap()の時刻

	[SerializeField]
	QuestMissionHolder missions_;

	[SerializeField]
	bool isRestore_;

	[SerializeField]
	List<MapVariableCacheData> questVariables_ = new List<MapVariableCacheData>();

	[SerializeField]
	ActionPointCacheData actionPoints_ = ActionPointCacheData.CreateBlankCache();

	[SerializeField]
	QuestMissionRecordData missionRecord_ = new QuestMissionRecordData();
	#endregion	variables

	#region accessor
	public List<MapVariableCacheData> QuestVariables { get { return questVariables_; } }

	public DateTime PrevMapRegionSetUpTime { get; private set; }

	public ActionPointCacheData ActionPoints { get { return actionPoints_; } }

	public QuestMissionRecordData MissionRecord { get { return missionRecord_; } set { missionRecord_ = value; } }

	public QuestMissionHolder Missions { get { return missions_; } set { missions_ = value; } }

	public bool IsRestore { get { return isRestore_; } set { isRestore_ = value; } }

	#endregion	accessor

	#region methods
	public MapLocalCacheData()
		: base()
	{
		PrevMapRegionSetUpTime = DateTime.MinValue;
	}

	public override void SetMapRegion(Location baseLocation)
	{
		// Stores the base location through the base class, then stamps the current local time as
		// the region setup time.
		base.SetMapRegion(baseLocation);

		SetMapRegionSetUpTime(DateTime.Now); // 時刻登録
		RequestSave();
	}

	public override void SetMapData()
	{
		// The base call refreshes the quest status first. Game fields are copied only when the map
		// body is available and has game data, but the action points are updated and a save is
		// requested in every case.
		base.SetMapData();

		if(MapBody.Available && MapBody.GetGameData() != null)
		{
			var game	= MapBody.GetGameData();
			MissionRecord		= game.MissionRecord;
			Missions			= game.Missions;
			questVariables_.Clear();
			questVariables_		= MapVariableCacheData.Create(game.QuestVariable);
			Party.UpdateCache(game.PartyList);
		}
		ActionPoints.Update();
		RequestSave();
	}

	public void SetActionVariables()
	{
		if(ActionPointManager.IsValid)
		{
			ActionPoints.VariableTable = ActionPointManager.Instance.CreateVariableCache();
			RequestSave();
		}
	}

	public void EnabledQuestStartAnimation()
	{
		QuestStatus.IsQuestStartAnimation = true;
		RequestSave();
	}

	public void SetActionPointSetUpSuccessEnable(bool enable)
	{
		QuestStatus.IsActionPointSuccess = enable;
		RequestSave();
	}

	public void SetFreeActionPointMasterIds(ResponseQuestStart.FreeMapActionPoint[] freeApIds)
	{
		ActionPoints.SetFreeMasterIds(freeApIds);
		RequestSave();
	}

	public void SetRestoreEnable()
	{
		IsRestore = true;
		RequestSave();
	}

	/// <summary>
	/// Call after deserializing: parses the stored text back into PrevMapRegionSetUpTime, or uses
	/// DateTime.MinValue when the text is empty, the same value the constructor sets.
	/// DateTime.Parse throws on text it cannot read.
	/// </summary>
	public void Bind()
	{
		if(!prevMapRegionSetUpTimeText_.IsNullOrEmpty())
		{
			SetMapRegionSetUpTime(DateTime.Parse(prevMapRegionSetUpTimeText_));
		}
		else
		{
			SetMapRegionSetUpTime(DateTime.MinValue);
		}
	}

	protected override void Save()
	{
		SaveLoadUtility.SaveByLocal(this, null, SaveLoadFormat.Json, SavePassword);
	}

	/// <summary>
	/// Updates both forms together so the text written by ToString matches the DateTime; both
	/// ToString and Parse use the current culture.
	/// </summary>
	public void SetMapRegionSetUpTime(DateTime time)
	{
		PrevMapRegionSetUpTime = time;
		prevMapRegionSetUpTimeText_ = PrevMapRegionSetUpTime.ToString();
	}
	#endregion	methods
}
