/*
 * Holds one action-point master record in serialized fields, with read-only properties and a few
 * derived checks: whether missions are needed, whether a replacement point is set, how many points
 * to hide, and whether the point is shared. The static loaders pass straight through to
 * ActionPointDataBundle. The array overload of LoadFreeActionPoint looks up each free point from a
 * quest-start response by its master id. For each hit it applies Clone and stamps the response's
 * count with SetNum, so Num carries the per-response value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ActionPointMasterData
{
	public const int maxReplaceNestNum_ = 50;
	public const int tutorialMapStartActionPointId_ = 150;

	[SQLField] 
	[MasterDataField]
	public int id_;
	[SQLField] [SQLFieldRename("quest_master_id")] 
	[MasterDataField]
	public int questId_;
	[SQLField] 
	[MasterDataField]
	public MapActionPointType type_;
	[MasterDataField]
	public string name_;
	[MasterDataField]
	public MapActionPointAttribute attribute_;
	[MasterDataField]
	public bool shareEnable_;
	[SQLField] 
	[MasterDataField]
	[SerializeField]
	private int num_;
	[MasterDataField]
	public int minAppearDistance_;
	[MasterDataField]
	public int maxAppearDistance_;
	[MasterDataField]
	public string prefabId_;
	[MasterDataField]
	public int farAwayUnknownRate_;
	[MasterDataField]
	public ActionVariableType showVariableType_;
	[MasterDataField]
	public string showVariableId_;
	[MasterDataField]
	[SerializeField]
	private int showAmount_;
	[MasterDataField]
	public bool showNearEnable_;
	[MasterDataField]
	public bool hideActionCompleteEnable_;
	[MasterDataField]
	public ActionVariableType hideVariableType_;
	[MasterDataField]
	public string hideVariableId_;
	[MasterDataField]
	public int hideAmount_;
	[MasterDataField]
	public int replaceActionPointId_;
	[MasterDataField]
	public string luaFileName_;
	[SQLField] [MasterDataField(CustomRead ="Str2MapActionDataArray", CustomWrite ="MapActionDataArray2Str")]
	[SerializeField]
	private MapActionData[] actionDataTable_;
	[SQLField] 
	[SQLFieldRename("rewards")] 
	[MasterDataField(CustomRead ="Str2ActionPointRewardDataArray", CustomWrite ="ActionPointRewardDataArray2Str")]
	[SerializeField]
	private ActionPointRewardData[] presentRewards_;
	[MasterDataField(IsValueArray =true)]
	[SerializeField]
	private int[] missionIds_;
	[SQLField] 
	[MasterDataField]
	public bool multiShareFlag_;

	[SQLField][MasterDataField] public int eventPointReward_;

	public int Id { get { return id_; } }
	public int QuestId { get { return questId_; } }
	public MapActionPointType Type { get { return type_; } }
	public string Name { get { return name_; } }
	public MapActionPointAttribute Attribute { get { return attribute_; } }
	public bool ShareEnable { get { return shareEnable_; } }
	public int Num { get { return num_; } }
	public int MinAppearDistance { get { return minAppearDistance_; } }
	public int MaxAppearDistance { get { return maxAppearDistance_; } }
	public string PrefabId { get { return prefabId_; } }
	public int FarAwayUnknownRate { get { return farAwayUnknownRate_; } }
	public ActionVariableType ShowVariableType { get { return showVariableType_; } }
	public string ShowVariableId { get { return showVariableId_; } }
	public int ShowAmount { get { return showAmount_; } }
	public bool ShowNearEnable { get { return showNearEnable_; } }
	public bool HideActionCompleteEnable { get { return hideActionCompleteEnable_; } }
	public ActionVariableType HideVariableType { get { return hideVariableType_; } }
	public string HideVariableId { get { return hideVariableId_; } }
	public int HideAmount { get { return hideAmount_; } }
	public int ReplaceActionPointId { get { return replaceActionPointId_; } }
	public string LuaFileName { get { return luaFileName_; } }
	public MapActionData[] ActionDataTable { get { return actionDataTable_; } }
	public ActionPointRewardData[] PresentRewards { get { return presentRewards_; } }
	public int[] MissionIds { get { return missionIds_; } }
	public bool MultiShareFlag { get { return multiShareFlag_; } }

	/// <summary>
	/// Only num_ changes after load. The array overload of LoadFreeActionPoint calls this on a
	/// Clone with the response's num, and Num then returns that value.
	/// </summary>
	public void SetNum(int num)
	{
		num_ = num;
	}

	/// <summary>
	/// True only for the Need, Replace and Reward attributes. Any other attribute falls out of the
	/// switch and returns false.
	/// </summary>
	public bool IsNeedMissionEnable
	{
		get
		{
			switch (attribute_)
			{
				case MapActionPointAttribute.Need:
				case MapActionPointAttribute.Replace:
				case MapActionPointAttribute.Reward:
					return true;
			}
			return false;
		}
	}

	public bool HasReplaceAp  { get { return UniqueMasterData.IsValidId(replaceActionPointId_);} }

	/// <summary>
	/// The product entireApNum * farAwayUnknownRate_ is computed in int before dividing by 100f,
	/// and the cast truncates toward zero. For example, 7 points at rate 30 give 210 / 100f = 2.1,
	/// so 2 are hidden.
	/// </summary>
	public int CalcHideApNum(int entireApNum) { return (int)(entireApNum * farAwayUnknownRate_ / 100f); }

	/// <summary>
	/// A record counts as valid exactly when its Lua file name is non-empty; no other field is
	/// consulted.
	/// </summary>
	public bool IsValid
	{
		get { return IsValidLuaFile(luaFileName_); }
	}

	/// <summary>
	/// Shared as multi when either the point type is a multi type or the per-record flag is set.
	/// </summary>
	public bool IsMultiShareType()
	{
		return MapActionPointTypeEx.IsMultiType(Type) || MultiShareFlag;
	}

	/// <summary>
	/// MemberwiseClone is shallow. The copy shares the ActionDataTable, PresentRewards and
	/// MissionIds arrays with the source, so only value fields such as num_ can diverge, for
	/// example after SetNum.
	/// </summary>
	public ActionPointMasterData Clone()
	{
		return (ActionPointMasterData)MemberwiseClone();
	}

	public static bool IsValidLuaFile(string luaFile)
	{
		return !string.IsNullOrEmpty(luaFile);
	}
	
	public static ActionPointMasterData[] LoadAll(int questId)
	{
		return ActionPointDataBundle.LoadQuestActionPoints(questId);
	}

	public static ActionPointMasterData LoadFixedActionPoint(int fixedActionPointId)
	{
		return ActionPointDataBundle.LoadFixedActionPoint(fixedActionPointId);
	}

	public static ActionPointMasterData LoadFreeActionPoint(int freeActionPointId)
	{
		return ActionPointDataBundle.LoadFreeActionPoint(freeActionPointId);
	}

	/// <summary>
	/// Entries whose master id yields null are skipped, so the list can be shorter than freeAps.
	/// Results keep the response's order.
	/// </summary>
	public static List<ActionPointMasterData> LoadFreeActionPoint(Web.ResponseQuestStart.FreeMapActionPoint[] freeAps)
	{
		List<ActionPointMasterData> result = new List<ActionPointMasterData>();
		foreach (var freeAp in freeAps.SelfOrEmpty())
		{
			var ap = LoadFreeActionPoint(freeAp.action_point_master_id).N(x => x.Clone());
			if (ap == null)
			{
				continue;
			}
			ap.SetNum(freeAp.num);
			result.Add(ap);
		}

		return result;
	}
}
