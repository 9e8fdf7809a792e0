/*
 * Abstract base for a combatant's battle data. It wraps the character data with a battle status
 * built from an initial status and adds per-battle state: hate, death and action times, abnormal
 * states, abilities, grace matching, commands and voice layer. The constructor fills the defaults,
 * creating an AbnormalStateControl when none is passed and using the shared zero grace matching
 * when none is given. It then loads the basic command from the motion pattern's move motions.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public abstract class BattleCharacterData : CharacterData<ACharacterData, BattleCharacterStatus>
{
    private ACharacterData charaData_;

    private BattleCharacterStatus status_;

    public const int DeadVoiceLayer = 6;

    public const int BossStartVoiceLayer = 5;

    public BattleCharacterData(ACharacterData chara, CharacterStatus initStatus, MotionPatternData motion, AbnormalStateControl abnormal = null, BattleCharacterGraceMatching grace = null)
	{
		charaData_ = chara;
		status_ = new BattleCharacterStatus(initStatus);
		TimeOfDead = -1f;
		// Every character starts from the shared default hate in the battle parameters.
		Hate = BattleParameter.Param.CharaDefaultHate;
		AbilityController = new BattleAbilityController();
		AbnormalControl = abnormal ?? new AbnormalStateControl();
		GraceMatching = grace ?? BattleCharacterGraceMatching.zero_;
		MotionPattern = motion;
        // Depends on MotionPattern being assigned on the line above; with the order swapped,
        // MotionPattern would still be null here and reading its move motions would throw.
        BasicCommand = BattleCommandData.LoadBasic(CharaData.BasicCommand, MotionPattern.MoveMotionList);
	}

	public CharacterMasterData MasterData { get { return CharaData.CharaMasterData; } }

	public BattleInfo.Team Team { get; set; }

	public int AlignmentOrder { get; set; }

	public int TagNumber { get; set; }

	public override ACharacterData CharaData { get { return charaData_; } }

	/// <summary>The maxima are changed by the HP and SP change abilities' rates.</summary>
	public override int MaxHp { get { return UnityEngine.Mathf.RoundToInt(CharaData.Hp * (1f + AbilityController.GetChangeRate(AbilityProperty.BattleAbilityType.ChangeHp))); } }
	/// <summary>
	/// For example, base SP 200 with change rate 0.15 gives RoundToInt(230) = 230, and a rate of -1
	/// gives 0.
	/// </summary>
	public override int MaxSp { get { return UnityEngine.Mathf.RoundToInt(CharaData.Sp * (1f + AbilityController.GetChangeRate(AbilityProperty.BattleAbilityType.ChangeSp))); } }

	public BattleCommandData BasicCommand { get; private set; }

	public MotionPatternData MotionPattern { get; private set; }

	public override BattleCharacterStatus Status { get { return status_; } }

	public AbnormalStateControl AbnormalControl { get; private set; }

	public BattleAbilityController AbilityController { get; private set; }

	public BattleCharacterGraceMatching GraceMatching { get; private set; }

	public float TimeOfDead { get; set; }

	public float TimeOfLastAction { get; set; }

	public int Hate { get; set; }

	public BattleCommandData AdditionalCommand { get; set; }

	public bool IsActable { get; set; }

	public bool IsEscape { get; set; }

    public int HitInfoAmount { get; set; }

    public int PreviousHitInfoAmount { get; set; }

    public int VoiceLayer { get; set; }

	/// <summary>
	/// Filled by cache restore from the saved reborn abnormal state list.
	/// </summary>
	public List<BattleCharaCacheAbnormalState> RebornAbnormals { get; set; }

    public abstract List<BattleAbilityData> AbilityDataList { get; }
}
