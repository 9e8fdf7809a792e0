/*
 * Player character data with equipment applied. The base class gets a YaorozuStatusExtend built
 * from the master and equipment, and this class drives it. Level, likability, limit-break stock
 * and rank are set through it, and BindExtendStatus reloads skills and abilities from the current
 * enhancement data. The special command is chosen by likability grace.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

/// <summary>バトルキャラクター情報</summary>
public class YaorozuData : ACharacterData
{
	public YaorozuMasterData	masterData_;

	/// <summary>強化ランク</summary>
	public int EnhancedRank		{ get { return (Status as YaorozuStatusExtend).YaorozuStatus.EnhancedRank; } }

	/// <summary>キャラクターの経験値</summary>
	public int Exp				{ get; set; }

	/// <summary>マスターViewでマスターIDを使用するので取得</summary>
	public int MasterId			{ get { return masterData_.character_.id_; } }

	/// <summary>装備しているコマンド</summary>
	public SkillCommandData[] EquipCommand { get { return StatusExtend.YaorozuStatus.SkillData; } }

	/// <summary>必殺技</summary>
	public SkillCommandData SpecialCommand
	{
		get
		{
			if( AllSpecialCommands.Length == 0 )
			{
				return null;
			}

			// Index 1 with grace and 0 without, capped at the last entry: two commands with grace
			// pick the second, and a single command is always picked.
			return AllSpecialCommands[ Mathf.Min( AllSpecialCommands.Length - 1, IsGetGrace ? 1 : 0 ) ];
		}
	}
	private SkillCommandData[] AllSpecialCommands { get; set; }

	/// <summary>限界突破ストック数</summary>
	public int StockedValue { get { return stockValue_; } }
	public int LimitStockValue { get { return limitStockValue_; } }
	private int stockValue_;

	private int limitStockValue_;

	/// <summary>必殺技ゲージ</summary>
	public override int SpecialMana { get { return null != SpecialCommand ? SpecialCommand.NeedPoint : 0; } }

	/// <summary>全アビリティデータ</summary>
	public List<BattleAbilityData>	AllBattleAbilityList { get { return StatusExtend.AllBattleAbilityList; } }
	public List<MapAbilityData>		AllMapAbilityList { get { return StatusExtend.AllMapAbilityList; } }
	public AbilityData[]			AllAbilityData { get { return StatusExtend.AllAbilityData; } }

	/// <summary>親愛度補正</summary>
	public bool IsGetGrace { get { return 1f <= LikabilityGraceRate; } }
	public float LikabilityGraceRate { get { return masterData_.GetLikabilityGraceRate( StatusExtend.Likability ); } }
	public int LikabilityGracePercent { get { return masterData_.GetLikabilityGracePercent( StatusExtend.Likability ); } }

	// 装備品適用済みステータス
	public YaorozuStatusExtend StatusExtend { get; private set; }

	public YaorozuData( YaorozuMasterData masterData, EquipmentData[] equipData = null ) :
		base( masterData.character_, new YaorozuStatusExtend( masterData, equipData ) )
	{
		masterData_ = masterData;

		// Limit-break stock available: with minLimitLevel_ 50 and maxLimitLevel_ 80 this is 30,
		// and it never goes below 0.
		limitStockValue_ = Mathf.Max( 0, masterData_.maxLimitLevel_ - masterData_.minLimitLevel_ );

		StatusExtend	= Status as YaorozuStatusExtend;

		AllSpecialCommands = ( masterData_.specialCommandIdList_.SelfOrEmpty().Select( id => SkillCommandData.LoadSpecial( id, this ) ) ).ToArray();

		// Level 1 is checked against the limit level chosen by the YaorozuStatus constructor; the
		// stock call then resets that limit using the enhancement data.
		SetLevel( 1 );
		SetLikability( 0 );
		SetStockedValue( 0 );
		// Skills and abilities are bound after the status setup; each piece of equipment then
		// receives this character's MasterId.
		BindExtendStatus();

		if( equipData != null )
		{
			foreach( var eq in equipData )
			{
				if( eq == null ) { continue; }
				eq.SetUserYaorozuMasterId( MasterId );
			}
		}
	}

	public void SetLevel( int level, bool isUseLimit = true )
	{
		StatusExtend.YaorozuStatus.SetLevel( level, isUseLimit );
	}

	public void SetLikability( int likability )
	{
		StatusExtend.YaorozuStatus.SetLikability( likability );
	}

	/// <summary>アビリティなどを再構成する</summary>
	public void BindExtendStatus()
	{
		BindCommand();
		BindAbility();
	}

	public void BindCommand()
	{
		StatusExtend.YaorozuStatus.BindSkill( this );
	}

	public void BindAbility()
	{
		StatusExtend.BindAbility();
	}

	public void SetRank( int rank )
	{
		StatusExtend.YaorozuStatus.EnhanceData.SetRank( rank );
	}

	public void SetStockedValue( int stockValue )
	{
		// Stock is clamped before use. With min 50, max 80 and AddLimitLv 5, a stock of 40 becomes
		// 30 and the limit level 85, which SetLimitLevel accepts. The current level meets this
		// limit only when SetLevel next runs.
		stockValue_		= Mathf.Clamp( stockValue, 0, limitStockValue_ );
		var status		= StatusExtend.YaorozuStatus;
		var limitLevel	= stockValue_ + masterData_.minLimitLevel_ + status.EnhanceData.AddLimitLv;
		status.SetLimitLevel( limitLevel );
	}

	public EquipmentData[] EquipmentStatus { get { return StatusExtend.EquipmentStatus; } }

	public static YaorozuData Load( int yaorozuId, EquipmentData[] equipData = null )
	{
		var masterData = YaorozuMasterData.Load( yaorozuId );
		if( masterData == null )
		{
			return null;
		}
		var ret = new YaorozuData( masterData, equipData );

		{
			// New data starts at level 1; only likability comes from the user's saved list.
			ret.SetLikability( LoadUserData.User.YaorozuLikabilityList.GetLikability( yaorozuId ) );
		}

		return ret;
	}
}
