/*
 * Serves action point master data in three groups (quest, free and fixed) through static lookups
 * on a singleton. Each group is loaded from ActionPointMasterDataBundle and indexed on first
 * access, then held in a cache field. OnDownload clears all three caches, so the next lookup
 * rebuilds them from the newly loaded data. Id lookups return an empty result for ids that
 * UniqueMasterData does not accept, before any cache is touched.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// アクションポイント情報用ダウンロードハンドラ
public class ActionPointDataBundle : SingletonAssetDownloadHandler<ActionPointDataBundle>
{
	private Dictionary<int, List<ActionPointMasterData>> cachedQuestActionPoints_;
	private Dictionary<int, ActionPointMasterData> cachedFreeActionPoints_;
	private Dictionary<int, ActionPointMasterData> cachedFixedActionPoints_;

	private Dictionary<int, List<ActionPointMasterData>> QuestActionPoints
	{
		// Quest points are grouped by QuestId with one list per quest, so several points can share
		// a quest.
		get { return cachedQuestActionPoints_ ?? ( cachedQuestActionPoints_ = ActionPointMasterDataBundle.LoadQuest().values_.Merge2Dictionary( x => x.QuestId, x => x ) ); }
	}

	private Dictionary<int, ActionPointMasterData> FreeActionPoints
	{
		// ToDictionary throws on duplicate keys, so Ids must be unique within the free set, and
		// likewise within the fixed set below.
		get { return cachedFreeActionPoints_ ?? ( cachedFreeActionPoints_ = ActionPointMasterDataBundle.LoadFree().values_.ToDictionary( x => x.Id, x => x ) ); }
	}

	private Dictionary<int, ActionPointMasterData> FixedActionPoints
	{
		get { return cachedFixedActionPoints_ ?? ( cachedFixedActionPoints_ = ActionPointMasterDataBundle.LoadFixed().values_.ToDictionary( x => x.Id, x => x ) ); }
	}

	#region API

	public override void OnDownload()
	{
		cachedQuestActionPoints_ = null;
		cachedFreeActionPoints_ = cachedFixedActionPoints_ = null;
	}

	public static ActionPointMasterData[] LoadQuestActionPoints( int questId )
	{
		// An invalid id returns an empty array rather than null, so callers can iterate the result
		// without a null check.
		if ( !IsValid( questId ) ) return new ActionPointMasterData[0];

		return Singleton<ActionPointDataBundle>.Instance
			.QuestActionPoints
			.N( x => x.GetValueOrDefault( questId ) )
			.SelfOrEmpty()
			.ToArray();
	}

	public static ActionPointMasterData LoadFixedActionPoint( int fixedActionPointId )
	{
		if ( !IsValid( fixedActionPointId ) ) return null;

		return Singleton<ActionPointDataBundle>.Instance
			.FixedActionPoints
			.GetValueOrDefault( fixedActionPointId );
	}

	public static ActionPointMasterData LoadFreeActionPoint( int freeActionPointId )
	{
		if ( !IsValid( freeActionPointId ) ) return null;

		return Singleton<ActionPointDataBundle>.Instance
			.FreeActionPoints
			.GetValueOrDefault( freeActionPointId );
	}

	public static IEnumerable<ActionPointMasterData> LoadAllQuestActionPoints()
	{
		return Singleton<ActionPointDataBundle>.Instance
			.QuestActionPoints
			.Values
			.SelectMany( x => x );
	}

	public static IEnumerable<ActionPointMasterData> LoadAllActionPoints()
	{
		// All three caches are built when this is called, but the concatenation is only enumerated
		// lazily over those dictionaries' values.
		return Singleton<ActionPointDataBundle>.Instance.QuestActionPoints.Values.SelectMany( x => x )
			.Concat( Singleton<ActionPointDataBundle>.Instance.FreeActionPoints.Values )
			.Concat( Singleton<ActionPointDataBundle>.Instance.FixedActionPoints.Values );
	}


	public static ActionPointMasterData LOAD_ANY_ACTION_POINT( int apId )
	{
		ActionPointMasterData data;

		// Fixed points are searched first, then free, then every quest list. If an id exists in
		// more than one group, the earlier group wins.
		data = LoadFixedActionPoint( apId );

		if ( data != null )
		{
			return data;
		}

		data = LoadFreeActionPoint( apId );

		if ( data != null )
		{
			return data;
		}

		// The quest search is a linear scan over every list and, unlike the two lookups above,
		// does no id validity check.
		return
			Singleton<ActionPointDataBundle>.Instance.QuestActionPoints.Values
			.SelectMany( x => x ).FirstOrDefault( x => x.Id == apId );
	}

	#endregion
	/////////////////////////////////////////////////////////////////////////////
	#region Impl

	private static bool IsValid( int id )
	{
		return UniqueMasterData.IsValidId( id );
	}

	#endregion
}
