/*
 * Builds one shop entry from a shop master row and a shop table row, applying the shop's price
 * rate and loading the item's display data.
 */
using UnityEngine;

public class MapShopItemData
{
    public MapShopItemData(MapActionShopMasterData shopMaster, ShopTableMasterData shopTable)
    {
        MasterData = shopTable;
        ShopId = shopMaster.id_;
        // Rounded down, e.g. 99 at rate 0.5 gives 49.5, stored as 49.
        Price = Mathf.FloorToInt(MasterData.price_ * shopMaster.priceChangeRate_);      //値段を設定
        BuyLimitNum = MasterData.buyLimitNum_;      //同じ価格でお店に出した時の最大個数

        // Must follow the MasterData assignment, since Type and ItemId read from it.
        ItemData = global::ItemData.LoadItem(Type, ItemId);
    }

    public ShopTableMasterData MasterData { get; private set; }
    public ItemData ItemData { get; private set; }  //データテーブルから引っ張って来たデータ

    public int ShopId { get; private set; }     //ショップデータから引っ張ってきたID

    public int ItemId { get { return MasterData.itemId_; } }          //ユニークIDではない
    public ItemType Type { get { return MasterData.itemType_; } }
    /// <summary>
    /// Name, Description and Icon forward to the loaded ItemData.
    /// </summary>
    public string Name { get { return ItemData.Name; } }
    public string Description { get { return ItemData.Description; } }
    public Sprite Icon { get { return ItemData.Icon; } }
    public int Price { get; private set; }
    /// <summary>
    /// Starts from the table's buy limit but can be changed afterwards.
    /// </summary>
    public int BuyLimitNum { get; set; }

    MapHud Hud { get { return MapHud.Instance; } }
}
