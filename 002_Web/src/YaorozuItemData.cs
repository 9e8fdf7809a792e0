/*
 * Presents a character's master data as an item. Load returns null when no master exists for the
 * id. Otherwise the private constructor holds the master, and the name, the nickname (used as the
 * description) and the rarity all come from its character record. LoadIcon builds the icon, frame
 * and plate from that same record.
 */
using UnityEngine;

public class YaorozuItemData : ItemData
{
	/////////////////////////////////////////////////////////////////////////////
	// Phase - FieldValues
	/////////////////////////////////////////////////////////////////////////////
	YaorozuMasterData master_;


	/////////////////////////////////////////////////////////////////////////////
	// Phase - Constructor
	/////////////////////////////////////////////////////////////////////////////
	YaorozuItemData( YaorozuMasterData master )
	{
		master_ = master;
	}

	public YaorozuMasterData MasterData
	{
		get
		{
			return master_;
		}
	}

	public override string Name
	{
		get
		{
			// This expects master_.character_ to be set; a null character throws here and in the
			// other accessors.
			return master_.character_.name_;
		}
	}

	public override string Description
	{
		get
		{
			return master_.character_.nickName_;
		}
	}

	public override RarityValue.Type Rarity
	{
		get
		{
			return master_.character_.rarity_;
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	// Phase - Utility
	/////////////////////////////////////////////////////////////////////////////
	protected override void LoadIcon()
	{
		// The icon sprite is loaded by character id from the character icon folder. The frame
		// depends on element and rarity, and the plate on rarity alone.
		IconImpl = ResourceLoader.Load<Sprite>( master_.character_.id_, ResourceLoader.DataFolder.ChaIcon );
		FrameImpl = CharaIconUtility.LoadCharaFrameSprite( master_.character_.element_, master_.character_.rarity_ );
		PlateImpl = CharaIconUtility.LoadCharaPlateSprite( master_.character_.rarity_ );
	}
	public static YaorozuItemData Load( int id )
	{
		var master = YaorozuMasterData.Load( id );

		if ( master == null )
		{
			return null;
		}

		return new YaorozuItemData( master );
	}
}
