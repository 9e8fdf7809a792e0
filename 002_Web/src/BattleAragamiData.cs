/*
 * Battle data for an AragamiData, adding position, a boss flag, and turn and table numbers; its
 * abilities come from the aragami's master ability list.
 */
using UnityEngine;

[System.Serializable]
public class BattleAragamiData : BattleCharacterData
{
	AragamiData aragamiData_;

	public BattleAragamiData(AragamiData aragami)
		: base(aragami, new CharacterStatus(aragami.Status), MotionPatternData.Load(aragami.masterData_.MotionPatternId))
	{
		aragamiData_ = aragami;
		// Master data flagged IsDeadStart begins the battle with 0 HP in the Death condition.
		if (aragamiData_.masterData_.IsDeadStart)
		{
			Status.Hp = 0;
			Status.Condition = BattleCharacterProperty.Condition.Death;
		}
	}

	public AragamiData AragamiData { get { return aragamiData_; } }

	public Vector2 Pos { get; set; }

	public bool Boss { get; set; }

	public int TurnNo { get; set; }

	public int TableNo { get; set; }
	
	public override System.Collections.Generic.List<BattleAbilityData> AbilityDataList { get { return aragamiData_.MasterBattleAbilityList; } }
}
