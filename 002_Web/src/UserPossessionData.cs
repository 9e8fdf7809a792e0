/*
 * A singleton that owns one possession table per item type and routes type-based queries and
 * changes to the matching table. The constructor registers twelve tables in Possessions, each
 * given a back-reference to this instance, plus a likability table held outside the dictionary.
 * Typed properties expose single tables by casting the dictionary entry, and the static helpers
 * reach the tables through the singleton instance. AddItem and GetDisplayStockNum return false or
 * 0 for a type with no table. MaxDisplayNum and MaxOwnableNum require the type to be registered.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

public class UserPossessionData : Singleton<UserPossessionData>
{
    /// <summary>
    /// Each item type maps to one table, so every type-based change for that type goes through it.
    /// </summary>
    public Dictionary<ItemType, UserItemDataTableBase> Possessions { get; private set; }

    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserPossessionData()
    {
        Possessions = new Dictionary<ItemType, UserItemDataTableBase>()
        {
            {ItemType.Equip,               new UserEquipmentDataTable   (this) },
            {ItemType.AssistCharacter,     new UserAssistCharacterDataTable(this) },
            {ItemType.EventPoint,          new UserEventPointDataTable  (this) },
            {ItemType.LotteryCard,         new UserLotteryCardDataTable(this) },
            {ItemType.MapItem,             new UserMapItemDataTable(this) },
            {ItemType.Material,            new UserMaterialDataTable(this) },
            {ItemType.PresentItem,         new UserPresentItemDataTable(this) },
            {ItemType.SpiritBall,          new UserSpiritBallDataTable (this) },
            {ItemType.WarTicket,           new UserWarTicketDataTable   (this) },
            {ItemType.Yaorozu,             new UserYaorozuDataTable     (this) },
            {ItemType.Zenny,               new UserZennyDataTable       (this) },
            {ItemType.EnemyGroup,          new UserEnemyGroupDataTable    (this) },
        };

        // This table is not in Possessions, so AddItem and the other type-based methods never
        // reach it.
        YaorozuLikabilityList = new UserYaorozuLikabilityTable(this);
    }


    //---------------------------------------------------------------------
    // データベースへのアクセスメソッド群
    //---------------------------------------------------------------------

    // 八百万

    public UserYaorozuDataTable YaorozuList
    {
        // The as cast yields null rather than throwing if the registered table has another type;
        // the same holds for the accessors below.
        get { return Possessions[ItemType.Yaorozu] as UserYaorozuDataTable; }
    }

    // 装備

    public UserEquipmentDataTable EquipList
    {
        get { return Possessions[ItemType.Equip] as UserEquipmentDataTable; }
    }

    // 助っ人キャラクター
    public UserAssistCharacterDataTable AssistCharacterList
    {
        get { return Possessions[ItemType.AssistCharacter] as UserAssistCharacterDataTable; }
    }

    // イベントポイント
    public UserEventPointDataTable EventPointList
    {
        get { return Possessions[ItemType.EventPoint] as UserEventPointDataTable; }
    }

    //< 福引券 >
    public UserLotteryCardDataTable LotteryCardList
    {
        get { return Possessions[ItemType.LotteryCard] as UserLotteryCardDataTable; }
    }

    //< 探索アイテム >
    public UserMapItemDataTable MapItemList
    {
        get { return Possessions[ItemType.MapItem] as UserMapItemDataTable; }
    }

    //< 素材アイテム >
    public UserMaterialDataTable MaterialList
    {
        get { return Possessions[ItemType.Material] as UserMaterialDataTable; }
    }

    //< 遊び券 >
    public UserPresentItemDataTable PresentItemList
    {
        get { return Possessions[ItemType.PresentItem] as UserPresentItemDataTable; }
    }

    // WAR券
    public UserWarTicketDataTable WarTicketList
    {
        get { return Possessions[ItemType.WarTicket] as UserWarTicketDataTable; }
    }

    public UserYaorozuLikabilityTable YaorozuLikabilityList { get; private set; }

    //-------------------------------------------------------------------------
    // パブリックメソッド
    //-------------------------------------------------------------------------

    public bool AddItem(ItemType type, int id, int num, object option = null)
    {
        // Null for an item type not in Possessions.
        UserItemDataTableBase item = GetDataTable(type);

        if (item != null)
        {
            // Returns whether the table's stock for the ID changed.
            return item.AddItem(id, num, option);
        }

        // For an unknown type nothing is changed.
        return false;
    }


    /// <summary>
    /// ストック数を返す.
    /// </summary>
    public int GetStockNum(ItemType type, int id)
    {
        return GetDataTable(type).N(t => t.GetStockNum(id));
    }

    public int GetDisplayStockNum(ItemType type, int id)
    {
        UserItemDataTableBase table = GetDataTable(type);
        if (table == null)
        {
            // Returns 0 for an item type with no table.
            return 0;
        }

        return table.GetDisplayStockNum(id);
    }

    /// <summary>
    /// アイテムが最大所持数かどうかを返す.
    /// </summary>
    public bool IsItemMaxNum(ItemType type, int id)
    {
        return GetDataTable(type).N((d) => d.IsItemMaxNum(id));
    }

    private UserItemDataTableBase GetDataTable(ItemType type)
    {
        // GetValueOrDefault returns null for a type not in Possessions.
        var item = Possessions.GetValueOrDefault(type);
        return item;
    }

    // 最大表示数を返す.
    public int MaxDisplayNum(ItemType type, int id)
    {
        // There is no null check: the type must have a table, or this throws
        // NullReferenceException.
        return GetDataTable(type).MaxDisplayNum(id);
    }

    // 最大所持数を返す.
    public int MaxOwnableNum(ItemType type, int id)
    {
        // Has the same requirement as MaxDisplayNum: the type must be registered.
        return GetDataTable(type).MaxOwnableNum(id);
    }

    /// <summary>
    /// アイテムが存在するかどうかを返す.
    /// </summary>
    public static bool IsValidItem(ItemType type, int id)
    {
        // Being static, this needs no reference to the instance but always queries the singleton's
        // tables.
        return Singleton<UserPossessionData>.Instance.GetDataTable(type).N((t) => t.IsValidItem(id));
    }

    public static ItemData LoadItemData(ItemType type, int idOrAmount)
    {
        return Singleton<UserPossessionData>.Instance.GetDataTable(type).N((t) => t.LoadItemData(idOrAmount));
    }

    [Conditional("FALSE")]
    public static void ADD_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward rewards)
    {
        if (master == null)
        {
            return;
        }
        if (rewards == null)
        {
            // Creates the reward holder when the caller passes null; the ref parameter hands it
            // back to the caller.
            rewards = new Web.Reward();
        }

        var table = Singleton<UserPossessionData>.Instance.GetDataTable(master.itemType_);
        if (table != null)
        {
        }
    }
}
