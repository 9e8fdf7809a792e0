/*
 * Cache holder that records nothing. Its cache data's Save is empty, SetWave returns 0 and the
 * replay phase ends at once. Recording actions and ally phases does nothing. Only the constructor
 * has an effect: it creates the cache data and initialises it with the allies.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CommandTestCacheHolder : BattleCacheHolder<BattleAvatarModel>
{
	private class CommandTestCacheData : BattleCacheData
	{
		public override void Save()
		{
		}
	}

	/// <summary>
	/// The record is sized to the allies, as a new battle's cache is.
	/// </summary>
	public CommandTestCacheHolder(List<BattleCharacterData> allies)
	{
		CacheData = new CommandTestCacheData();
		CacheData.Initialize(allies);
	}

	public override int SetWave(int waveNo, List<BattleAvatar<BattleAvatarModel>> enemies)
	{
		return 0;
	}

	public override IEnumerator ExecuteReplayPhase(TurnInfo<BattleAvatarModel> turnInfo, Action<BattleInfo.Phase> callback)
	{
		yield break;
	}

	public override void SetAction(int actionCharaAlignmentOrder, string commandId, CommandProperty.CommandType commandType, int allyTargetId, int enemyTargetId)
	{
	}

	public override void SetAllyActionPhase(int turnNo, BattleMemberList<BattleAvatarModel> member)
	{
	}
}
