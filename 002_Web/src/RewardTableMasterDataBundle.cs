/*
 * Reward table master data. Each row names a reward id and one item with its type, id and count,
 * plus a lottery weight and two bonus values. The bundle groups rows by rewardId_ through
 * KeySelector, so Load(rewardId) returns every row that shares that id. ToWebItem converts one row
 * into a Web.Item.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターデータ.
/// </summary>
[System.Serializable]
public class RewardTableMasterData
{
	///Id.
	[MasterDataField, SQLField]
	public int id_;
	///報酬ID.
	[MasterDataField, SQLField]
	public string rewardId_;
	///報酬の種類.
	[MasterDataField, SQLField]
	public ItemType itemType_;
	///報酬ID.
	[MasterDataField, SQLField]
	public int itemId_;
	///報酬数.
	[MasterDataField, SQLField]
	public int itemNum_;
	///賞金稼ぎ報酬.
	[MasterDataField, SQLField]
	public int ultimateBonus_;
	///抽選用の重さ.
	[MasterDataField, SQLField]
	public int weight_;
	/// 恩賞天井リセットポイント増加量.
	[MasterDataField, SQLField]
	public float treasuryGraceRate_;

	/// バトル報酬を取得する.
	public static List<RewardTableMasterData> Load( string rewardId )
	{
		return RewardTableMasterDataBundle.Load( rewardId );
	}

	/// <summary>
	/// Web.Itemに変換する.
	/// </summary>
	public static Web.Item ToWebItem( RewardTableMasterData master )
	{
		// A null row gives null. Otherwise the item type is carried as its enum name string.
		if( master == null ) return null;

		var webItem = new Web.Item(); 
		webItem.item_id	  = master.itemId_;
		webItem.item_num  = master.itemNum_;
		webItem.item_type = master.itemType_.ToString();
		return webItem;
	}

}

public class RewardTableMasterDataBundle : 
	MasterDataListDictionaryBundle<string, RewardTableMasterData>
{
	public const string fileName_ = "RewardTable";
	
	/// <summary>
	/// バトル報酬マスターデータを取得する.
	/// </summary>
	public static RewardTableMasterDataBundle Load()
	{
		// Both Load forms read the bundle through ResourceLoader on each call.
		return ResourceLoader.Load<RewardTableMasterDataBundle>( fileName_, ResourceLoader.DataFolder.RewardTable );
	}

	/// <summary>
	/// バトル報酬マスターデータを取得する.
	/// </summary>
	public static List<RewardTableMasterData> Load( string rewardId ) 
	{
		return Load().GetValueOrDefault( rewardId );
	}

	protected override void VALID_CHECK_IMPL( int index, RewardTableMasterData element )
	{
		// Event point rows skip this check. Any other row must name an item that
		// UserPossessionData accepts, and the failure message shows both type and id.
		if( element.itemType_ != ItemType.EventPoint )
		{
			ASSERT_CHECK_IS_TRUE( UserPossessionData.IsValidItem( element.itemType_, element.itemId_ ), StringExtensions.Formats( "Type:{0}, id:{1}", element.itemType_, element.itemId_ ), "Item" );
		}
	}

	protected override string KeySelector( RewardTableMasterData master )
	{
		return master.rewardId_;
	}
}
