/*
 * Item display data for a count of spirit balls. It has a fixed name, a description made of the
 * count plus a counter suffix, no rarity, and an icon loaded by key.
 */
using UnityEngine;

public class SpiritBallItemData : ItemData
{
	private int num_;

	private SpiritBallItemData( int num )
	{
		num_ = num;
	}

	public override string Name
	{
		get
		{
			return "神珠";
		}
	}

	public override string Description
	{
		get
		{
			// For example, a count of 3 gives "3個".
			return num_.ToString() + "個";
		}
	}

	public override RarityValue.Type Rarity
	{
		get
		{
			return RarityValue.Type.None;
		}
	}
	protected override void LoadIcon()
	{
		IconImpl = ItemIconUtility.LoadItemSprite( "SpiritBall" );
	}

	public static SpiritBallItemData Load( int num )
	{
		return new SpiritBallItemData( num );
	}
}
