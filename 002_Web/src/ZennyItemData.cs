/*
 * Item display data for an amount of zenny currency, created only through Load. Name, description
 * and rarity are fixed values, and the icon is loaded by key.
 */
using UnityEngine;

public class ZennyItemData : ItemData
{
	private int zennyAmount_;

	/////////////////////////////////////////////////////////////////////////////
	// Phase - Constructor
	/////////////////////////////////////////////////////////////////////////////
	private ZennyItemData( int master )
	{
		zennyAmount_ = master;
	}

	/////////////////////////////////////////////////////////////////////////////
	// Phase - Override
	/////////////////////////////////////////////////////////////////////////////
	public int Amount
	{
		get
		{
			return zennyAmount_;
		}
	}

	public override string Name
	{
		get
		{
			return "ゼニー";
		}
	}

	public override string Description
	{
		get
		{
			return "ヤオロズ界で使用されている通貨. ";
		}
	}

	public override RarityValue.Type Rarity
	{
		get
		{
			return RarityValue.Type.None;
		}
	}

	/// <summary>
	/// Each call builds a new instance. No lookup is done, so this never returns null.
	/// </summary>
	public static ZennyItemData Load( int amount )
	{
		return new ZennyItemData( amount );
	}

	/////////////////////////////////////////////////////////////////////////////
	// Phase - Override
	/////////////////////////////////////////////////////////////////////////////
	protected override void LoadIcon()
	{
		IconImpl = ItemIconUtility.LoadItemSprite( "Zenny" );
	}
}
