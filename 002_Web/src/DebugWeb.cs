/*
 * Static hooks that rewrite outgoing request values so the server receives invalid or over-limit
 * data, plus the flags and symbols that other debug web classes check. Each hook takes its value
 * by ref and is Conditional on macroDebugWebEnable_, so its calls are compiled only in builds
 * defining that symbol. Several hooks pick the first master-data record that differs from the
 * requested one, or one the user holds none of.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class DebugWeb
{
	/// <summary>
	/// Constant true; the GET_RESPONSE hooks return at once while it holds, before building any
	/// stub response.
	/// </summary>
	public static bool ASSERT_WEB_CONNECT_ENABLE { get { return true; } }

	/// <summary>
	/// Constant true; the FORCE_ERROR hooks check it and return immediately.
	/// </summary>
	public static bool ASSERT_NOT_TL_DEBUG()
	{
		return true;
	}

	public const string macroDebugWebEnable_ = "FALSE";
	
	public const string macroWebConnectEnableAndTlDebug_ = "FALSE";

	[Conditional( macroDebugWebEnable_ )]
	public static void SET_ERROR_RESCODE( int rescode )
	{
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void GET_ERROR_RESCODE( ref int rescode )
	{
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void INVALID_QUEST_ID(ref int requestedQuestId)
	{
		var original = requestedQuestId;
		int[] invalidQuestIds =
		{
			1,
			2,
		};
		// Picks the first listed id unequal to the request: 1 becomes 2, 2 becomes 1, and any
		// other id becomes 1.
		requestedQuestId = invalidQuestIds.FirstOrDefault( x => x != original );
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void INVALID_ACTION_KEY_CODE(ref int requestedKeyCode)
	{
		requestedKeyCode = -1;
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void INVALID_ENEMY_GROUP(ref int requestedEnemyGroup)
	{
		var original = requestedEnemyGroup;
		requestedEnemyGroup = EnemyGroupMasterDataBundle.Load().values_.FirstOrDefault( x => x.id_ != original ).id_;
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void INVALID_ACTION_POINT_ID(ref int requestedActionPointId)
	{
		var selectedApId = requestedActionPointId;
		requestedActionPointId = ActionPointMasterDataBundle.LoadFree().values_.FirstOrDefault( x => x.Id != selectedApId).Id;
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void INVALID_MAP_ITEM_ID(ref int requestedMapItemId)
	{
		var mapItem = MapItemMasterDataBundle.Load( requestedMapItemId );
		var all     = MapItemMasterDataBundle.Load().values_;
		// Chooses the first map item whose Type differs from the Type of the requested item.
		var other   = all.FirstOrDefault( x => x.Type != mapItem.Type );
		requestedMapItemId = other.id_;
	}
	[Conditional( macroDebugWebEnable_ )]
	public static void INVALID_COMMUNICATION_ID(ref int requestedCommunicationId)
	{
		var original = requestedCommunicationId;
		requestedCommunicationId = MapActionCommunicationMasterDataBundle.Load().values_.FirstOrDefault( x => x.id_ != original ).id_;
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void INVALID_SHOP_ID(ref int requestedShopId)
	{
		var original = requestedShopId;
		requestedShopId = MapActionShopMasterDataBundle.Load().values_.FirstOrDefault( x => x.id_ != original ).id_;
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void REACHED_BOUGHT_LIMIT( int sellId, int itemId, ref int num )
	{
		var item = ShopTableMasterData.LoadAll( sellId ).FirstOrDefault(x => x.itemId_ == itemId );
		// Only a positive limit is exceeded; for example, a limit of 5 sends 6. Otherwise num is
		// kept.
		if ( item.buyLimitNum_ > 0 )
		{
			num = item.buyLimitNum_ + 1;
		}
	}

	[Conditional( macroDebugWebEnable_ )]
	public static void NOT_ENOUGH_MAP_ITEM( ref int requestedMapItemId )
	{
		var mapItem = MapItemMasterDataBundle.Load( requestedMapItemId );
		if ( mapItem == null )
		{
			return;
		}

		var items   = MapItemMasterDataBundle.Load().values_;
		// Looks for an item of the same Type that the user holds none of. If the requested id is
		// unknown or no such item exists, the id is left unchanged.
		var other   = items.FirstOrDefault( x => x.Type == mapItem.Type && LoadUserData.User.GetItemStockNum( ItemType.MapItem, x.id_ ) == 0 );
		if ( other != null )
		{
			requestedMapItemId = other.id_;
		}
	}

	[Conditional(macroDebugWebEnable_)]
	public static void YAOROZU_NOT_OWNED(ref int requestedYaorozuId)
	{
	    // Chooses the first master entry the user has zero stock of; if every entry is owned, the
	    // id stays as requested.
	    var notOwned = YaorozuMasterData.LoadAll().
	            FirstOrDefault(x => LoadUserData.User.YaorozuList.GetStockNum(x.character_.id_) == 0);

	    if (notOwned == null)
	    {
	        return;
	    }

	    requestedYaorozuId = notOwned.character_.id_;
	}

	[Conditional(macroDebugWebEnable_)]
	public static void INVALID_PRESENT_ITEM_ID( ref int presentId)
	{
	    presentId = 0;
	}
}
