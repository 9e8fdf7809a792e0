/*
 * Computes a character's own stats from its master record, level and enhancement data, without
 * equipment. Hp and Strength grow geometrically with level and are scaled by enhancement
 * multipliers; Sp and HitNum grow linearly and get enhancement bonuses. Level is capped by a limit
 * level bounded by the master and enhancement data. BindSkill and BindAbility fill slots from
 * EnhanceData.CurrentData and keep loaded objects whose ids match.
 */
using UnityEngine;
using System;

/// <summary>成長補正まで反映したステータス</summary>
public class YaorozuStatus : ICharacterStatus
{
	[NonSerialized]
	public YaorozuMasterData	masterData_;

	private EnhanceTableData	enhanceData_;

	/// <summary>強化データ</summary>
	public EnhanceTableData EnhanceData { get { return enhanceData_; } }

	/// <summary>キャラクターのステータス取得(Hpは小数点は切り捨て)</summary>
	public int Hp				{ get { return Convert.ToInt32( CaluculateHp( masterData_, Level ) * enhanceData_.MagHp ); } }
	public int Strength			{ get { return Convert.ToInt32( CaluculateStrength( masterData_, Level ) * enhanceData_.MagStrength ); } }
	public int Sp				{ get { return CaluculateSp( masterData_, Level ) + enhanceData_.AddSp; } }
	public int HitNum			{ get { return CaluculateHitNum( masterData_, Level ) + enhanceData_.AddHitNum; } }

	[SerializeField]
	private int level_;
	[SerializeField]
	private int limitLevel_;
	[SerializeField]
	private int likability_;

	/// <summary>装備スキル</summary>
	public SkillCommandData[]	SkillData { get; private set; }
	/// <summary>装備アビリティ</summary>
	public AbilityData[]		Ability { get; private set; }
	/// <summary>装備必殺技(一個目のみ)</summary>
	public SkillCommandData		SpecialData { get; private set; }
	public int Armor			{ get { return 0; } }

	/// <summary>キャラクターのレベル</summary>
	public int Level			{ get { return level_; } }
	public int LimitLevel		{ get { return limitLevel_; } }
	public int EnhancedRank		{ get { return this.EnhanceData.Rank; } }
	public int Likability		{ get { return likability_; } }

	public YaorozuStatus( YaorozuMasterData masterData )
	{
		masterData_ = masterData;

		// Must come before SetLimitLevel, which reads enhanceData_.AddLimitLv; the limit then
		// starts at minLimitLevel_.
		enhanceData_	= new EnhanceTableData( masterData_ );
		SetLimitLevel( masterData_.minLimitLevel_ );
		// Sized to the equipment slot count, though BindSkill fills only slots 0 and 1.
		SkillData		= new SkillCommandData[EquipmentData.MaxEquipmentCount];
		Ability			= new AbilityData[3];
	}

	public void SetLevel( int level, bool isUseLimit )
	{
		// With LimitLevel 50, a request of 60 becomes 50 unless isUseLimit is false; any result
		// below 1 is raised to 1.
		if( level > LimitLevel && isUseLimit )
		{
			level	= LimitLevel;
		}
		level_	= Mathf.Max( 1, level );
	}

	public void SetLimitLevel( int level )
	{
		var addLimitLv	= masterData_.maxLimitLevel_ + enhanceData_.AddLimitLv;
		// Bounded by minLimitLevel_ below and by maxLimitLevel_ plus the enhancement's AddLimitLv
		// above.
		limitLevel_		= Mathf.Clamp( level, masterData_.minLimitLevel_, addLimitLv );
	}

	public void SetLikability( int likability )
	{
		likability_		= Mathf.Max( 0, likability );
	}

	/// <summary>スキルの再構成を行う</summary>
	public void BindSkill( YaorozuData yaorozuData )
	{
		var data	= enhanceData_.CurrentData;

		// 1つ目のスキル
		var oldSkill	= SkillData[0];
		var idData	= data.SkillId[0];
		if( idData.IsValid )
		{
			// A matching id keeps the loaded object; an invalid id leaves the slot's previous
			// skill, null included, in place.
			if( oldSkill == null || oldSkill.Id.CompareTo( idData.Id ) != 0 )
			{
				oldSkill	= SkillCommandData.LoadSkill( idData.Id, yaorozuData );
			}
		}
		SkillData[0]	= oldSkill;

		// 2つ目のスキル
		oldSkill	= SkillData[1];
		idData	= data.SkillId[1];
		if( idData.IsValid )
		{
			if( oldSkill == null || oldSkill.Id.CompareTo( idData.Id ) != 0 )
			{
				oldSkill	= SkillCommandData.LoadSkill( idData.Id, yaorozuData );
			}
		}
		SkillData[1]	= oldSkill;
	}

	public void BindAbility()
	{
		var data	= enhanceData_.CurrentData;

		AbilityData	oldAbility;

		// 1つ目のアビリティ
		oldAbility		= Ability[ 0 ];
		oldAbility		= LoadAbility( oldAbility, data.AbilityId[ 0 ] );
		Ability[ 0 ]	= oldAbility;

		// 2つ目のアビリティ
		oldAbility		= Ability[ 1 ];
		oldAbility		= LoadAbility( oldAbility, data.AbilityId[ 1 ] );
		Ability[ 1 ]	= oldAbility;

		// 3つ目のアビリティ
		oldAbility		= Ability[ 2 ];
		oldAbility		= LoadAbility( oldAbility, data.AbilityId[ 2 ] );
		Ability[ 2 ]	= oldAbility;
	}

	private AbilityData LoadAbility( AbilityData data, EnhanceData.IdData idData )
	{
		AbilityData	ret = data;

		if( idData.IsValid )
		{
			// Reloads only when the slot is empty or holds a different id; otherwise, and for an
			// invalid id, the passed-in ability is returned unchanged.
			if( ret == null || ret.Id.CompareTo( idData.Id ) != 0 )
			{
				ret = AbilityData.Load( idData.Id );
			}
		}

		return ret;
	}

	public static int CaluculateHp( YaorozuMasterData masterData, int lv )
	{
		int		baseValue	= masterData.status_.BaseHp;
		float	growValue	= masterData.status_.HpGrowth;

		return (int)CalculateGrowPowValue( baseValue, growValue, lv );
	}

	public static int CaluculateStrength( YaorozuMasterData masterData, int lv )
	{
		int		baseValue	= masterData.status_.BaseStrength;
		float	growValue	= masterData.status_.StrengthGrowth;

		return (int)CalculateGrowPowValue( baseValue, growValue, lv );
	}

	public static int CaluculateSp( YaorozuMasterData masterData, int lv )
	{
		int		baseValue	= masterData.status_.BaseSp;
		float	growValue	= masterData.status_.SpGrowth;

		// Linear growth, truncated by the cast, and level 1 already adds one growth step: base 10,
		// growth 0.5 and level 3 give 11.5, stored as 11.
		return (int)( baseValue + growValue * lv );
	}

	public static int CaluculateHitNum( YaorozuMasterData masterData, int lv )
	{
		int		baseValue	= masterData.status_.BaseHitNum;
		float	growValue	= masterData.status_.HitNumGrowth;

		return (int)( baseValue + growValue * lv );
	}

	private static float CalculateGrowPowValue( int baseValue, float growValue, int lv )
	{
		var limit	= Singleton<PlayerDataMaximum>.Instance.statusCalculateLvLimit;
		// Growth compounds up to the configured level limit, and each level past it adds 1%. With
		// limit 3, base 100, growth 1.1 and level 5: 100 × 1.21 × 1.0201 ≈ 123.4, which
		// CaluculateHp truncates to 123. At level 1, with a limit of at least 1, the result is the
		// base value.
		var mag1	= Mathf.Pow( growValue, System.Math.Min( limit, lv ) - 1 );
		var mag2	= Mathf.Pow( 1.01f, Mathf.Max( 0, lv - limit ) );
		return baseValue * mag1 * mag2;
	}
}
