/*
 * Applies equipment on top of a YaorozuStatus. Each stat getter adds the matching sum over
 * equipped items, skipping empty slots and items without master data, then floors the result. It
 * also keeps a combined ability table of three character slots followed by one slot per equipment
 * slot. BindAbility rebuilds the battle and map ability lists from that table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>装備品適用済みステータス</summary>
public class YaorozuStatusExtend : ICharacterStatus
{
	public YaorozuStatus YaorozuStatus { get; private set; }

	/// <summary>キャラクターのステータス取得(Hpは小数点は切り捨て)</summary>
	public int		Strength	{ get { return Mathf.Max( 0, YaorozuStatus.Strength + TotalEquipmentStrength() ); } }
	public int		Hp			{ get { return Mathf.Max( 1, YaorozuStatus.Hp + TotalEquipmentHP() ); } }
	public int		Sp			{ get { return Mathf.Max( 0, YaorozuStatus.Sp + TotalEquipmentSP() ); } }
	public int		HitNum		{ get { return Mathf.Max( 1, YaorozuStatus.HitNum + TotalEquipmentHitNum() ); } }
	public int		Armor		{ get { return YaorozuStatus.Armor; } }

	public int		Level		{ get { return YaorozuStatus.Level; } }
	public int		Likability	{ get { return YaorozuStatus.Likability; } }

	/// <summary>装備品</summary>
	public EquipmentData[] EquipmentStatus { get; private set; }

	/// <summary>全てのアビリティデータのリスト</summary>
	public AbilityData[]					AllAbilityData { get; private set; }
	public List<BattleAbilityData>			AllBattleAbilityList { get; private set; }
	public List<MapAbilityData>				AllMapAbilityList { get; private set; }

	public YaorozuStatusExtend( YaorozuMasterData yaorozuMasterData, EquipmentData[] equipData )
	{
		YaorozuStatus = new YaorozuStatus( yaorozuMasterData );

		EquipmentStatus = new EquipmentData[EquipmentData.MaxEquipmentCount];
		if( equipData != null )
		{
			// Entries beyond the slot count are dropped, and missing ones stay null.
			int num = Math.Min( equipData.Length, EquipmentStatus.Length );
			for( int i = 0; i < num; i++ )
			{
				EquipmentStatus[i] = equipData[i];
			}
		}
		else
		{
			for( int i = 0; i < EquipmentStatus.Length; i++ )
			{
				EquipmentStatus[i] = null;
			}
		}

		// Indices 0 to 2 mirror YaorozuStatus.Ability; index 3 + i holds the ability of equipment
		// slot i.
		AllAbilityData = new AbilityData[3 + EquipmentData.MaxEquipmentCount];
		AllBattleAbilityList	= new List<BattleAbilityData>();
		AllMapAbilityList		= new List<MapAbilityData>();
	}

	public int TotalEquipmentStrength()
	{
		int result = 0;
		foreach( var equip in EquipmentStatus )
		{
			if( equip == null ) { continue; }
			if( equip.MasterData == null ) { continue; }
			result += equip.Strength;
		}

		return result;
	}

	public int TotalEquipmentHP()
	{
		int result = 0;
		foreach( var equip in EquipmentStatus )
		{
			if( equip == null ) { continue; }
			if( equip.MasterData == null ) { continue; }
			result += equip.Hp;
		}

		return result;
	}

	public int TotalEquipmentSP()
	{
		int result = 0;
		foreach( var equip in EquipmentStatus )
		{
			if( equip == null ) { continue; }
			if( equip.MasterData == null ) { continue; }
			result += equip.Sp;
		}

		return result;
	}

	public int TotalEquipmentHitNum()
	{
		int result = 0;
		foreach( var equip in EquipmentStatus )
		{
			if( equip == null ) { continue; }
			if( equip.MasterData == null ) { continue; }
			result += equip.HitNum;
		}

		return result;
	}

	public void BindAbility()
	{
		// The character slots are rebound first so the copies below see the current enhancement
		// data; the two lists are built last, from the finished table.
		YaorozuStatus.BindAbility();

		for( int i = 0; i < YaorozuStatus.Ability.Length; i++ )
		{
			AllAbilityData[i]	= YaorozuStatus.Ability[i];
		}

		BindEquipmentAbility();

		// New list objects are assigned on each call, so a reference taken before this call keeps
		// the old contents.
		AllBattleAbilityList	= MakeAbilityList<BattleAbilityData>( AbilityProperty.AbilityType.Battle );
		AllMapAbilityList		= MakeAbilityList<MapAbilityData>( AbilityProperty.AbilityType.Map );
	}

	private void BindEquipmentAbility()
	{
		for( int i = 0; i < EquipmentData.MaxEquipmentCount; i++ )
		{
			AbilityData		ability		= null;
			var equipment	= EquipmentStatus[i];

			if( equipment != null )
			{
				ability	= equipment.Ability;
			}

			AllAbilityData[3 + i]	= ability;
		}
	}

	private List<T> MakeAbilityList<T>( AbilityProperty.AbilityType type ) where T : AbilityData
	{
		var retList	= new List<T>();
		// Null slots and other ability types are skipped; order follows the table, with character
		// abilities before equipment ones.
		foreach( var abilityData in AllAbilityData.WhereOrEmpty( a => a != null && a.AbilityType == type ) )
		{
			var convData = abilityData as T;
			retList.Add( convData );
		}

		return retList;
	}
}
