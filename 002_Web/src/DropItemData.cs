/*
 * Describes one dropped reward: item type, id, count, stock, experience and an optional converted
 * item. It also holds the ItemData resolved from type and id at construction, and Name and Icon
 * are forwarded to that ItemData. Comparer orders entries by ItemType value, then by id. Create
 * builds a Material entry that carries the reward's bonus details.
 */
using System.Collections.Generic;
using UnityEngine;
using Web;

public class DropItemData
{
    public DropItemData(ItemType type, int id, int num, int stock = 0, int exp = 0, ItemInfo convertItem = null)
    {
        Type = type;
        Id = id;
        Num = num;
        StockValue = stock;
        Exp = exp;
        ConvertItem = convertItem;
        // The ItemData is looked up once here through ItemData.LoadItem, and the Name and Icon
        // properties below read this stored instance.
        ItemData = ItemData.LoadItem(type, id);
        // Starts empty rather than null, so callers can iterate ItemBonusDetail directly; the
        // bonus constructor replaces it afterwards.
        ItemBonusDetail = new Web.Reward.MaterialItemBonusDetail[] { };
    }

    DropItemData(ItemType type, int id, int num, Web.Reward.MaterialItemBonusDetail[] bonus) : this(type, id, num)
    {
        // Chains to the public constructor with stock 0, exp 0 and no converted item, then swaps
        // in the bonus array; a null bonus becomes an empty array.
        ItemBonusDetail = bonus ?? new Web.Reward.MaterialItemBonusDetail[] { };
    }

    public ItemType Type { get; private set; }
    public int Id { get; private set; }
    public ItemData ItemData { get; private set; }
    public int Num { get; private set; }
    public int StockValue { get; private set; }
    public int Exp { get; private set; }
    public bool IsNewYaorozu
    {
        // Only a Yaorozu drop whose StockValue is 0 counts as new.
        get { return Type == ItemType.Yaorozu && StockValue == 0; }
    }
    public Web.ItemInfo ConvertItem { get; private set; }

    /// <summary>
    /// 比較メソッド
    /// </summary>
    /// <remarks>
    /// 対応として通常アイテムタイプの定義順にしています
    /// 定義順はデザイナー定義の順番になります
    /// またアイテム種別が同じばあいはIDの昇順で比較します
    /// </remarks>
    public struct Comparer : IComparer<DropItemData>
    {
        public int Compare(DropItemData a, DropItemData b)
        {
            // アイテムタイプの定義比較
            if (a.Type > b.Type) return +1;
            // Two entries of the same type, for example with ids 5 and 3, fall through to the id
            // checks, and the entry with id 3 sorts first.
            if (a.Type < b.Type) return -1;

            // IDアイテムタイプによる抽出があるのでIDの比較も入れておく
            if (a.Id > b.Id) return +1;
            if (a.Id < b.Id) return -1;

            return 0;
        }
    }

    #region ItemData forwarding
    public string Name
    {
        get { return ItemData.Name; }
    }
    public Sprite Icon
    {
        get { return ItemData.Icon; }
    }
    #endregion ItemData forwarding

    /// <summary>
    /// 素材にボーナスが付いた場合の情報
    /// </summary>
    public Web.Reward.MaterialItemBonusDetail[] ItemBonusDetail
    {
        get; private set;
    }
    public bool IsSameItem(ItemType type, int id)
    {
        return type == Type && Id == id;
    }
    public bool IsStackItemType()
    {
        // Uses the same rule as ItemTypeEx.IsStackItemType: every type except Yaorozu and Equip is
        // stackable.
        return Type != ItemType.Yaorozu && Type != ItemType.Equip;
    }

    public static DropItemData Create(Web.Reward.Material material)
    {
        return new DropItemData(ItemType.Material, material.MasterID, material.Num, material.item_bonus);
    }
}
