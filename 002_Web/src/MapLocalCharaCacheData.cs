/*
 * Per-character cache of status values (hp, sp, special mana) and of the abnormal states for the
 * next battle start. UpdateCache copies them out of a QuestCharacterData, and RestoreFromCache
 * writes them back into one.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

[Serializable]
public class MapLocalCharaCacheData
{
	#region variables
	[SerializeField]
	YaorozuStatusCacheData s_ = new YaorozuStatusCacheData();

	[SerializeField]
	List<BattleCharaCacheAbnormalState> a_ = new List<BattleCharaCacheAbnormalState>();
	#endregion	variables

	#region accessor
	public YaorozuStatusCacheData Status { get { return s_; } set { s_ = value; } }

	public List<BattleCharaCacheAbnormalState> NextBattleStartAbnormals { get { return a_; } private set { a_ = value; } }
	#endregion	accessor

	#region methods

	public void UpdateCache(QuestCharacterData chara)
	{
		Status.UpdateCache(chara.Status);
		NextBattleStartAbnormals = chara.NextBattleStartAbnormals;
	}

	/// <summary>
	/// Reverse of UpdateCache: puts the cached status and abnormal list onto the given character.
	/// </summary>
	public void RestoreFromCache(QuestCharacterData chara)
	{
		Status.RestoreFromCache(chara.Status);
		chara.NextBattleStartAbnormals = NextBattleStartAbnormals;
	}
	#endregion	methods
}
