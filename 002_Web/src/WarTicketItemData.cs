/*
 * Presents war ticket master data as an item. Load fetches the master by id and returns null when
 * it is missing. Otherwise name, description and rarity are read straight from the master. The
 * icon depends on whether the master names a character icon id.
 */
using System;


public class WarTicketItemData : ItemData
{
	WarTicketMasterData master_;


	/////////////////////////////////////////////////////////////////////////////
	// Phase - Constructor
	/////////////////////////////////////////////////////////////////////////////
	WarTicketItemData( WarTicketMasterData master )
	{
		master_ = master;
	}

	public WarTicketMasterData MasterData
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
			return master_.name_;
		}
	}

	public override string Description
	{
		get
		{
			return master_.description_;
		}
	}

	public override RarityValue.Type Rarity
	{
		get
		{
			return master_.rarity_;
		}
	}


	/////////////////////////////////////////////////////////////////////////////
	// Phase - Utility
	/////////////////////////////////////////////////////////////////////////////
	protected override void LoadIcon()
	{
		// A positive id gives a character icon plus a frame. Otherwise only the frame is set, to
		// the ticket sprite, and IconImpl is left untouched.
		if ( master_.iconYaorozuId_ > 0 )
		{
			IconImpl = CharaIconUtility.LoadCharaIcon( master_.iconYaorozuId_ );
			FrameImpl = WarTicketIconUtility.LoadFrameSprite();
		}
		else
		{
			FrameImpl = WarTicketIconUtility.LoadTicketSprite();
		}
	}

	public static WarTicketItemData Load( int id )
	{
		var master = WarTicketMasterData.Load( id );

		// Unknown ids give null, so callers must check the result.
		if ( master == null )
		{
			return null;
		}

		return new WarTicketItemData( master );
	}
}
