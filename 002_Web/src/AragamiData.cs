/*
 * Builds an enemy battle character from an aragami master record. The base class receives the
 * master's character record and a new AragamiStatus. The constructor then loads one command table
 * per id in CommandTableIdList and one ability per id in abilityIdList_. Drop rate, Zenny, ids,
 * size and targetability are read straight from the master.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AragamiData : ACharacterData
{
	/// <summary>キャラクター編成サイズ</summary>
	public EnemySize Size		{ get { return aragamiStatus_.Size; } }

	/// <summary>アイテムのドロップ率(%)</summary>
	public float	DropItemRatePercent	{ get { return masterData_.dropItemRatePercent_; } }

	/// <summary>報酬Zenny</summary>
	public int		DropZenny			{ get { return masterData_.dropZenny_; } }

	/// <summary>アラガミのID</summary>
	public string	AragamiId			{ get { return masterData_.id_; } }

	/// <summary>キャラクターのID</summary>
	public int		CharacterId			{ get { return masterData_.character_.id_; } }

	/// <summary>ターゲット可能か</summary>
	public bool IsTargetable			{ get { return masterData_.IsTargetable; } }

	/// <summary>使用コマンドテーブルのリストを取得する</summary>
	public List<AragamiCommandTableMaster> CommandTableList { get; private set; }

	/// <summary>バトルで使うアビリティのマスターリストを取得する</summary>
	public List<BattleAbilityData> MasterBattleAbilityList { get { return masterBattleAbilityList_; } }

	/// <summary>アラガミのマスターデータのインスタンス</summary>
	public AragamiMasterData masterData_;

	/// <summary>アラガミのマスターステータス</summary>
	private AragamiStatus aragamiStatus_;

	/// <summary>マスターアビリティリスト</summary>
	private List<BattleAbilityData> masterBattleAbilityList_;

	/// <summary>
	/// Zero, so a CharacterData wrapper gets MaxSpecialMana 0 and its SpecialMana always clamps to
	/// 0.
	/// </summary>
	public override int SpecialMana { get { return 0; } }

	public AragamiData( AragamiMasterData masterData )
		: base( masterData.character_, new AragamiStatus( masterData ) )
	{
		masterData_		= masterData;
		// The base constructor stored the AragamiStatus passed above in Status; this keeps a typed
		// reference to it so Size can be read.
		aragamiStatus_	= Status as AragamiStatus;

		CommandTableList = new List<AragamiCommandTableMaster>();
		foreach( var id in masterData.CommandTableIdList ) { CommandTableList.Add( new AragamiCommandTableMaster( CommandTableMasterData.Load( id ) ) ); }

		LoadAbility();
	}

	public static AragamiData Load( string id )
	{
		AragamiMasterData data = AragamiMasterData.Load( id );
		// An unknown id yields null instead of an instance, so callers must check the result.
		if( data == null )
		{
			return null;
		}
		return new AragamiData( data );
	}

	private void LoadAbility()
	{
		masterBattleAbilityList_ = new List<BattleAbilityData>();
		foreach( string abilityId in masterData_.abilityIdList_ )
		{
			// Entries keep the master's order; the as cast stores null for any id whose ability is
			// not a BattleAbilityData.
			BattleAbilityData ability	= AbilityData.Load( abilityId ) as BattleAbilityData;
			masterBattleAbilityList_.Add( ability );
		}
	}
}
