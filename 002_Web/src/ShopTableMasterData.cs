/*
 * Shop table rows loaded as a group. LoadAll turns the given id into a resource path under the
 * ShopTable folder and loads every row stored there. Each row's validation passes its item type
 * and item id to UserPossessionData.IsValidItem and reports failures as type:id.
 */
using UnityEngine;

public class ShopTableMasterData : UniqueMasterData
{
	/// <summary>ユニークID</summary>
    [MasterDataField][SQLField]
        public int id_;

	/// <summary>販売ID</summary>
    [MasterDataField][SQLField]
        public int sellsId_;

	/// <summary>アイテムタイプ Item or Equipment</summary>
    [MasterDataField][SQLField]
        public ItemType itemType_;

	/// <summary>アイテムID</summary>
    [MasterDataField][SQLField]
        public int itemId_;

	/// <summary>値段</summary>
    [MasterDataField][SQLField]
        public int price_;

	/// <summary>購入制限数</summary>
    [MasterDataField][SQLField]
        public int buyLimitNum_;

    /// <summary>
    /// Exposes id_, boxed, as the row's ID.
    /// </summary>
    override public object ID { get { return id_; } }
    public static ShopTableMasterData[] LoadAll(int id)
	{
		var path = ResourceLoader.GetIdString(id, ResourceLoader.DataFolder.ShopTable);
		return ResourceLoader.LoadAll<ShopTableMasterData>(path, ResourceLoader.DataFolder.ShopTable);
	}

    #region UniqueMasterData

    protected override void VALID_CHECK_IMPL()
    {
        ASSERT_CHECK_IS_TRUE(UserPossessionData.IsValidItem( itemType_, itemId_), ( itemType_ + ":" + itemId_ ), "Item");
    }

    #endregion
}
