

/// <summary>
/// Static helpers that force missions to look achieved on the current quest game data. DebugClear
/// walks all missions and lets Satisfy skip those already meeting their threshold. It sets the data
/// of the rest, then updates missions. Quest-variable missions write their variable directly; other
/// types go through SetMissionRecord.
/// </summary>
public static class MapDebugMission
{
	private static QuestGameData Game
	{
		// Null whenever no MapBody singleton is valid, which makes each public helper return
		// early.
		get { return SingletonBehaviour<MapBody>.IsValid ? SingletonBehaviour<MapBody>.Instance.GameData : null; }
	}


	public static void SetMissionRecord(MissionMasterData master)
	{
		if (Game == null)
			return;

		var conditionType = master.ClearType;
		var threshold = master.ClearConditionThreshold;

		// First sets the game value itself for types with a direct counter; QuestVariable and
		// MainMissionCount return here without any record.
		switch (conditionType)
		{
			case MissionClearType.MoveDistance:
				// 移動距離
				// 繰り返し条件により加算された値が入る。
				Game.MoveMeter = threshold;
				break;
			case MissionClearType.PurifyPoint:
				// 浄化累積値
				// 1度のCPで一気に大きい値を設定される。
				Game.PurifyPoint = threshold;
				break;
			case MissionClearType.Zenny:
				Game.AddItem(ItemType.Zenny, 0, threshold);
				break;
			case MissionClearType.MapItemCount:
			{
				MapItemMasterData target = MapItemMasterData.Load(master.ClearVariableIdInt);
				if (target != null)
					Game.MissionRecord.AddMapItemCount(target.id_, threshold);
			}
				break;
			case MissionClearType.MaterialCount:
			{
				MaterialMasterData target = null;
				if (target != null)
					Game.AddItem(ItemType.Material, target.id_, threshold);
			}
				break;
			case MissionClearType.QuestVariable:
			case MissionClearType.MainMissionCount:
				return;
		}

		// Aggregate types are recorded under their base type, e.g. an AllBattleWinCount mission
		// with threshold 5 adds 5 to BattleWinCount.
		switch (conditionType)
		{
			case MissionClearType.GatheringCount:
				conditionType = MissionClearType.MiningCount;
				break;
			case MissionClearType.AllBattleWinCount:
				conditionType = MissionClearType.BattleWinCount;
				break;
			case MissionClearType.AllTreasureBoxOpenCount:
				conditionType = MissionClearType.TreasureBoxOpenCount;
				break;
		}

		Game.MissionRecord.AddRecordValue(conditionType, threshold);
	}

	public static void SetMissionData(MissionMasterData master)
	{
		if (Game == null)
			return;
		if (master.ClearType == MissionClearType.QuestVariable)
		{
			Game.QuestVariable.SetValue(master.ClearVariableIdStr, master.ClearConditionThreshold);
		}
		else
			SetMissionRecord(master);
	}

	public static void DebugClear()
	{
		if (Game == null)
			return;
		foreach (var mission in Game.Missions.GetAllMissions())
			Satisfy(mission);
		Game.UpdateMission(true);
	}

	private static void Satisfy(MissionData mission)
	{
		MissionMasterData master = mission.MasterData;
		int need = master.ClearConditionThreshold;
		int value = MissionAchieveJudge.GetAmountOf(master, Game);

		// Missions already at or above their threshold are left untouched.
		if (value >= need)
			return;
		SetMissionData(master);
	}
}
