/*
 * Defines master-data bundles that load from named files through ResourceLoader and validate each
 * record with the ASSERT_CHECK helpers inherited from MasterDataBundle. The action-point bundle
 * can only be validated through the WITH_OPTION path, because its plain VALID_CHECK_IMPL throws.
 * The free-map placement bundle groups its own values_ by quest and feeds that dictionary to its
 * option path. The per-action bundles (battle, blacksmith, communication, enhance) share one
 * lookup pattern: reject an invalid id, load the whole bundle, scan values_ for the first match
 * and return null when none is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static ResourceLoader;

public class ActionPointMasterDataBundle : MasterDataBundle<ActionPointMasterData>
{
	public const string questFileName_  = "QuestActionPoint";
	public const string freeFileName_   = "FreeActionPoint";
	public const string fixedFileName_  = "FixedActionPoint";

	/// <summary>
	/// args[0], when present, must be a dictionary from quest id to (action point id to record). It
	/// is used only to resolve ReplaceActionPointId within the same quest.
	/// </summary>
	protected override void VALID_CHECK_IMPL_WITH_OPTION(int index, ActionPointMasterData element, params object[] args)
	{
		// The icon named by PrefabId must load as a GameObject from the ActionPointIcon folder.
		ASSERT_CHECK	(LoadIconPrefab	, element.PrefabId	, "Icon");
		UniqueMasterData.ASSERT_IS_TRUE	(!element.ActionDataTable.IsNullOrEmpty(), "ActionDataTable is Empty");
		foreach (int i in System.Linq.Enumerable.Range(0, element.ActionDataTable.LengthOrDefault()))
		{
			MapActionData actionData= element.ActionDataTable[i];
			// Every entry's action id must resolve through QuestMasterData.LOAD_ACTION_DATA. The
			// index goes into the message to locate the bad entry.
			ASSERT_CHECK_IS_TRUE(QuestMasterData.LOAD_ACTION_DATA(actionData), actionData.actionId_, $"ActionDataTable(index={i}) => ActionId");
		}

		ASSERT_CHECK(MapActionLua.DEBUG_LOAD_LUA, element.LuaFileName, "LuaFileName", false);

		foreach (var reward in element.PresentRewards.SelfOrEmpty())
		{
			ASSERT_CHECK (RewardTableMasterData.Load	, reward.rewardId_	, "Reward", false);
		}

		// Merge2Dictionary groups rewards by rewardId_, and any group holding more than one entry
		// is a duplicate. For example, ids 5, 7, 5 give group 5 a count of 2, so the check fails.
		ASSERT_CHECK_IS_TRUE(!IEnumerableEx.Merge2Dictionary(element.PresentRewards.SelfOrEmpty(), x => x.rewardId_, x => x).Any(x => x.Value.Count > 1), "dupulicate rewardId");

		foreach (int missionId in element.MissionIds)
		{
			ASSERT_CHECK (MissionMasterData.Load,	missionId,	 "MissionId", false);
		}

		// A replacement must not point at itself. A null args is reported with the fixed-point
		// message, which means the fixed bundle must be validated without arguments, while the
		// quest bundle passes the dictionary.
		if (element.ReplaceActionPointId.IsValidId())
		{
			ASSERT_CHECK_IS_TRUE		(element.ReplaceActionPointId != element.Id, element.ReplaceActionPointId, "Replace to self");
			ASSERT_CHECK_IS_NOT_NULL	(args	, "FixedActionPoint forbidden replaceActionPointId");
			if (args.LengthOrDefault() > 0)
			{
				// The replacement id must exist among the action points of the same quest, not
				// merely anywhere in the table.
				var apDic = (args[0] as Dictionary<int, Dictionary<int, ActionPointMasterData>>).GetValueOrDefault(element.QuestId);
				ASSERT_CHECK_IS_TRUE (apDic.ContainsKey(element.ReplaceActionPointId),	element.ReplaceActionPointId,	 "ReplaceApId");
			}
		}

		// When any action is a MultiTreasureBox, every reward is expanded to its reward table
		// rows, null rows are dropped, and no row may carry the EnemyGroup item type.
		if (element.ActionDataTable.Any(x => x.type_ == MapActionType.MultiTreasureBox))
		{
			foreach (var masterData in element.PresentRewards.SelfOrEmpty().
			SelectMany(x => RewardTableMasterData.Load(x.rewardId_)).
			Where(x => x != null))
			{
				ASSERT_CHECK_IS_TRUE(masterData.itemType_ != ItemType.EnemyGroup, "Invalid ItemType EnemyGroup in MultiTreasureBox");
			}
		}
	}

	/// <summary>
	/// Every caller must go through VALID_CHECK_IMPL_WITH_OPTION, because this path has no
	/// replacement map to check against.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, ActionPointMasterData element)
	{
		throw new NotImplementedException("Need arguments");
	}

	static GameObject LoadIconPrefab(string name)
	{
		return Load<GameObject>(name, DataFolder.ActionPointIcon);
	}

	/// <summary>
	/// The quest, free and fixed tables share this type and the ActionPoint folder; only the file
	/// name differs.
	/// </summary>
	public static ActionPointMasterDataBundle LoadQuest()
	{
		return Load<ActionPointMasterDataBundle>(questFileName_, DataFolder.ActionPoint);
	}

	public static ActionPointMasterDataBundle LoadFree()
	{
		return Load<ActionPointMasterDataBundle>(freeFileName_, DataFolder.ActionPoint);
	}
		
	public static ActionPointMasterDataBundle LoadFixed()
	{
		return Load<ActionPointMasterDataBundle>(fixedFileName_, DataFolder.ActionPoint);
	}
}

/// <summary>
/// One placement rule for a free action point. It carries the quest, the date window, the
/// day-of-week schedule, the count, the action point id, a player-parameter threshold and further
/// conditions. GlobalVariableId and Thresold expose playerParameter_ and playerParameterValue_.
/// </summary>
[Serializable]
public class FreeMapActionPointMasterData
{
	[SQLField, MasterDataField] [SerializeField] int id_;
	[SQLField, MasterDataField] [SerializeField] int questMasterId_;
	[SQLField, MasterDataField] [SerializeField] SerializableDateTime beginDate_;
	[SQLField, MasterDataField] [SerializeField] SerializableDateTime endDate_;
	[SQLField, MasterDataField] [SerializeField] DayOfWeekSchedule dayOfWeek_;
	[SQLField, MasterDataField] [SerializeField] int num_;
	[SQLField, MasterDataField] [SerializeField] int actionPointMasterId_;
	[SQLField, MasterDataField] [SerializeField] string playerParameter_;
	[SQLField, MasterDataField] [SerializeField] int playerParameterValue_;
	[SQLField, MasterDataField] [SerializeField] int conditionEventId_;
	[SQLField, MasterDataField(IsValueArray =true)] [SerializeField] int[] conditionMeshNo_;
	[SQLField, MasterDataField] [SerializeField] ConditionQuestType conditionQuestType_;

	public int Id					{ get { return id_; } }
	public int QuestMasterId		{ get { return questMasterId_; } }
	public SerializableDateTime BeginDate				{ get { return beginDate_; } }
	public SerializableDateTime EndDate				{ get { return endDate_; } }
	public DayOfWeekSchedule DayOfWeek				{ get { return dayOfWeek_; } }
	public int Num					{ get { return num_; } }
	public int ActionPointId			{ get { return actionPointMasterId_; } }
	public string GlobalVariableId		{ get { return playerParameter_; } }
	public int Thresold				{ get { return playerParameterValue_; } }
	public int ConditionEventId				{ get { return conditionEventId_; } }
	public int[] ConditionMeshNo		{ get { return conditionMeshNo_; } }
	public ConditionQuestType ConditionQuest		{ get { return conditionQuestType_; } }
}

public class FreeMapActionPointMasterDataBundle : MasterDataBundle<FreeMapActionPointMasterData>
{
	public const string fileName_ = "FreeMapActionPoint";

	/// <summary>
	/// The quest-id dictionary is rebuilt from all of values_ for every element validated.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, FreeMapActionPointMasterData element)
	{
		VALID_CHECK_IMPL_WITH_OPTION(index, element, values_.Merge2Dictionary(x => x.QuestMasterId, x => x));
	}

	protected override void VALID_CHECK_IMPL_WITH_OPTION(int index, FreeMapActionPointMasterData element, params object[] args)
	{
		var dic = (Dictionary<int, List<FreeMapActionPointMasterData>>)args[0];

		ASSERT_CHECK (QuestMasterData.Load	, element.QuestMasterId	, "QuestId", true);
		ActionPointMasterData ap = ActionPointMasterData.LoadFreeActionPoint(element.ActionPointId);
		ASSERT_CHECK_IS_NOT_NULL	(ap	, $"FreeActionPointId ({element.ActionPointId})");

		// Walks the replacement chain of the placed point. Each replaced id must have at least one
		// placement in the same quest whose conditions match this one. The walk stops on an
		// invalid id or on a point that fails to load. For example, with A replacing B and B
		// replacing C, the checks run for B and then C, and the walk ends at C's empty
		// replacement.
		var list = dic.GetValueOrDefault(element.QuestMasterId);
		if (ap != null)
		{
			int id = ap.replaceActionPointId_;
			while(id.IsValidId())
			{
				ASSERT_CHECK_IS_TRUE (list.Where(x => x.ActionPointId == id).Any(x => CONDITION_CHECK(x, element))
				, $"ApId={ap.Id} and ReplacedId {id}"
				, $"配置条件が一致しません"
				);

				ActionPointMasterData nextAp = ActionPointMasterData.LoadFreeActionPoint(id);
				if (nextAp == null) break;
				id = nextAp.replaceActionPointId_;
			}
		}
	}

	/// <summary>
	/// Begin dates must be equal or both null, end dates the same, and DayOfWeek must be equal.
	/// Because &amp;&amp; binds tighter than ||, the last clause passes when neither record has a
	/// valid parameter id, or when both id and threshold are equal. Num, ConditionEventId,
	/// ConditionMeshNo and ConditionQuest are not compared.
	/// </summary>
	protected static bool CONDITION_CHECK(FreeMapActionPointMasterData a, FreeMapActionPointMasterData b)
	{
		return 
			((a.BeginDate == b.BeginDate) || a.BeginDate.IsNull  && b.BeginDate.IsNull)  &&
			((a.EndDate == b.EndDate) || a.EndDate.IsNull && b.EndDate.IsNull) && 
			a.DayOfWeek == b.DayOfWeek &&
			(!a.GlobalVariableId.IsValidId() && !b.GlobalVariableId.IsValidId() || a.GlobalVariableId == b.GlobalVariableId && a.Thresold == b.Thresold);
	}

	public static FreeMapActionPointMasterDataBundle Load()
	{
		return Load<FreeMapActionPointMasterDataBundle>(fileName_, DataFolder.FreeMapActionPoint);
	}
			
	/// <summary>
	/// Loads the whole bundle on each call and returns only the placements for questId, possibly
	/// none.
	/// </summary>
	public static FreeMapActionPointMasterData[] LOAD_ALL(int questId)
	{
		return Load().values_.Where(x => x.QuestMasterId == questId).ToArray();
	}
}

[Serializable]
public class MapActionBattleMasterData
{
	[SQLField, MasterDataField]
	public int id_;		//PK
	[SQLField, MasterDataField]
	public int enemyGroupId_;
	[MasterDataField]
	public int iconYaorozuId_;

}

public class MapActionBattleMasterDataBundle : MasterDataBundle<MapActionBattleMasterData>
{
	public const string fileName_ = "Battle";

	/// <summary>
	/// Both the enemy group and the icon id must resolve in their own tables.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, MapActionBattleMasterData element)
	{
		ASSERT_CHECK (EnemyGroupMasterData.LoadAll, element.enemyGroupId_ , "EnemyGroup");
		ASSERT_CHECK(YaorozuMasterData.Load, element.iconYaorozuId_, "IconYaorozu");
	}

	public static MapActionBattleMasterDataBundle Load()
	{
		return Load<MapActionBattleMasterDataBundle>(fileName_, DataFolder.MapAction);
	}

	/// <summary>
	/// Ids failing IsValidId return null without loading the bundle. Otherwise the first record
	/// with a matching id_ is returned, or null.
	/// </summary>
	public static MapActionBattleMasterData Load(int id)
	{
		if (!id.IsValidId())
			return null;

		var bundle = Load();
		var result = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return result;
	}
}

[Serializable]
public class MapActionBlacksmithMasterData
{
	[SQLField, MasterDataField]
	public int id_;		//PK
	[SQLField, SQLFieldRename("limit_level"), MasterDataField]
	public int enhanceLimit_;
	[MasterDataField]
	public MapActionBlacksmithType blacksmithType_;
	[SQLField, SQLFieldRename("change_rate"), MasterDataField]
	public float priceChangeRate_;

}

public class MapActionBlacksmithMasterDataBundle : MasterDataBundle<MapActionBlacksmithMasterData>
{
	public const string fileName_ = "Blacksmith";

	/// <summary>
	/// Blacksmith records carry no cross-table references, so nothing is checked.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, MapActionBlacksmithMasterData element)
	{
	}

	public static MapActionBlacksmithMasterDataBundle Load()
	{
		return Load<MapActionBlacksmithMasterDataBundle>(fileName_, DataFolder.MapAction);
	}

	public static MapActionBlacksmithMasterData Load(int id)
	{
		if (!id.IsValidId())
			return null;

		var bundle = Load();
		var result = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return result;
	}
}

[Serializable]
public class MapActionCommunicationMasterData
{
	[SQLField, MasterDataField]
	public int id_;		//PK
	[SQLField, MasterDataField]
	public int yaorozuId_;
	[SQLField, SQLFieldRename("event_present_master_id"), MasterDataField]
	public int eventPresentTableId_;
	[SQLField, MasterDataField]
	public float likabilityUpRate_;

}

public class MapActionCommunicationMasterDataBundle : MasterDataBundle<MapActionCommunicationMasterData>
{
	public const string fileName_ = "Communication";

	/// <summary>
	/// Only the referenced yaorozuId_ is checked; eventPresentTableId_ and likabilityUpRate_ are
	/// not validated.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, MapActionCommunicationMasterData element)
	{
		ASSERT_CHECK (YaorozuMasterData.Load, element.yaorozuId_, "YaorozuId");
	}

	public static MapActionCommunicationMasterDataBundle Load()
	{
		return Load<MapActionCommunicationMasterDataBundle>(fileName_, DataFolder.MapAction);
	}

	public static MapActionCommunicationMasterData Load(int id)
	{
		if (!id.IsValidId())
			return null;

		var bundle = Load();
		var result = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return result;
	}
}

[Serializable]
public class MapActionEnhanceMasterData
{
	[SQLField, MasterDataField]
	public int id_;		//PK

}

public class MapActionEnhanceMasterDataBundle : MasterDataBundle<MapActionEnhanceMasterData>
{
	public const string fileName_ = "Enhance";

	protected override void VALID_CHECK_IMPL(int index, MapActionEnhanceMasterData element)
	{
	}

	public static MapActionEnhanceMasterDataBundle Load()
	{
		return Load<MapActionEnhanceMasterDataBundle>(fileName_, DataFolder.MapAction);
	}

	public static MapActionEnhanceMasterData Load(int id)
	{
		if (!id.IsValidId())
			return null;

		var bundle = Load();
		var result = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return result;
	}
}

[Serializable]
public class MapActionGatheringMasterData
{
	public const int rewardTableNum_ = 5;

	[SQLField, MasterDataField]
	public int id_;		//PK
	[SQLField, MasterDataField]
	public MapActionGatheringType type_;
	[SQLField, MasterDataField(IsValueArray =true)]
	public string[] rewards_;
	[SQLField, MasterDataField]
	public int selectNum_;
	[SQLField, MasterDataField]
	public int goodNum_;
	[SQLField, MasterDataField]
	public int badNum_;

}
