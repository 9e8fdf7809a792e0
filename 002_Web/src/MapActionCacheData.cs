/*
 * Records the map actions in progress, one AP action and one mission action, along with the last
 * execute history and the mission ids on the Lua queue. Each action slot starts as a value built
 * with (null, -1) or (null, 0), and ResetUnderActiongAction puts those values back. The extension
 * methods count an action as playing only if it is non-null and IsValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class MapActionCacheData
{
	#region variables
	[SerializeField]
	MapActionExecuter.ExecuteInfo executeHistory_;

	[SerializeField]
	ApMapActionCacheData apAction_ = new ApMapActionCacheData(null, -1);

	[SerializeField]
	MissionMapActionCacheData missionAction_ = new MissionMapActionCacheData(null, 0);

	[SerializeField]
	List<int> missionIdsOnLuaQueue_ = new List<int>();
	#endregion	variables

	#region accessor
	public ApMapActionCacheData ApAction { get { return apAction_; } private set { apAction_ = value; } }

	public MissionMapActionCacheData MissionAction { get { return missionAction_; } }

	public List<int> MissionIdsOnLuaQueue { get { return missionIdsOnLuaQueue_; } private set { missionIdsOnLuaQueue_ = value; } }

	public MapActionExecuter.ExecuteInfo ExecuteHistory { get { return executeHistory_; } }
	#endregion	accessor

	#region methods

	public virtual void SetPlayingAction(ApMapActionCacheData action)
	{
		ApAction = action;
	}
	public virtual void SetPlayingAction(MissionMapActionCacheData action)
	{
		missionAction_ = action;
	}
	/// <summary>
	/// ToList takes a copy of the sequence, so later changes to the caller's collection do not
	/// change the cached list.
	/// </summary>
	public virtual void SetMissionIdsOnLuaQueue(IEnumerable<int> missionIdsOnActionQueue)
	{
		missionIdsOnLuaQueue_ = missionIdsOnActionQueue.ToList();
	}

	public virtual void SetExecuteHistory(MapActionExecuter.ExecuteInfo history)
	{
		executeHistory_ = history;
	}

	/// <summary>
	/// Resets both slots to the same values the field initializers use.
	/// </summary>
	public virtual void ResetUnderActiongAction()
	{
		SetPlayingAction(new ApMapActionCacheData(null, -1));
		SetPlayingAction(new MissionMapActionCacheData(null, 0));
	}


	/// <summary>
	/// True if either the AP action or the mission action is playing.
	/// </summary>
	public bool UnderPlaying()
	{
		return	ApAction.UnderPlaying() || MissionAction.UnderPlaying();
	}
	#endregion	methods
}

public static class MapActionCacheDataEx
{
	#region methods
	public static bool UnderPlaying(this ApMapActionCacheData self)
	{
		return	self != null && self.IsValid;
	}

	public static bool UnderPlaying(this MissionMapActionCacheData self)
	{
		return	self != null && self.IsValid;
	}

	/// <summary>
	/// False when the cache is null; otherwise compares the given key code with the current AP
	/// action's ActionKeyCode.
	/// </summary>
	public static bool IsMatchActionKeyCode(this MapActionCacheData self, int lastRequestActionKeyCode)
	{
		return	self != null && lastRequestActionKeyCode == self.ApAction.ActionKeyCode;
	}
	#endregion	methods
}
