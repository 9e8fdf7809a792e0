/*
 * Wraps a YaorozuData for battle. The base class gets the character, a starting status, the motion
 * pattern named by the master's motionPetternId_, the abnormal-state control and a grace matcher
 * built from the same data. This class adds battle commands made from the equipped skills and the
 * special command.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleYaorozuData : BattleCharacterData
{
	public YaorozuData YaorozuData { get { return yaorozuData_; } }
	public List<BattleCommandData<SkillCommandData>> Commands { get; private set; }
	public BattleCommandData<SkillCommandData> SpecialCommand { get; private set; }
	public override List<BattleAbilityData> AbilityDataList { get { return yaorozuData_.AllBattleAbilityList; } }

	private YaorozuData yaorozuData_;

	public BattleYaorozuData( YaorozuData data, CharacterStatus initialStatus, AbnormalStateControl abnormalControl ) :
		base( data, initialStatus, MotionPatternData.Load( data.masterData_.motionPetternId_ ), abnormalControl, new BattleCharacterGraceMatching( data ) )
	{
		yaorozuData_	= data;
		// Empty skill slots are skipped, so Commands can hold fewer entries than there are slots;
		// every command shares BasicCommand and the move motions.
		Commands		= yaorozuData_.EquipCommand.WhereOrEmpty( x => x != null ).Select( x => new BattleCommandData<SkillCommandData>( x, this.BasicCommand, MotionPattern.MoveMotionList ) ).ToList();
		SpecialCommand	= new BattleCommandData<SkillCommandData>( this.YaorozuData.SpecialCommand, BasicCommand, MotionPattern.MoveMotionList );
	}

	/// <summary>
	/// The status is copied through the ICharacterStatus constructor, so the battle copy starts
	/// with SpecialMana 0, and changes made to it do not reach the YaorozuData.
	/// </summary>
	public BattleYaorozuData( YaorozuData masterData ) : this( masterData, new CharacterStatus( masterData.Status ), new AbnormalStateControl() ) { }
}
