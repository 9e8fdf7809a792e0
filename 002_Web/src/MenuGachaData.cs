/*
 * Builds the menu view of one viewable gacha from a server entry, master data and roll-table
 * bundles. Load resolves the gacha master, collects its discharge patterns, and sets the next roll
 * table for the single and multi draws. It also records the main item type of each draw's previous
 * roll table. Callers read the per-type tables through GetGachaInfo and its one-shot and ten-shot
 * shortcuts. Buyable is true while any type still has a table. A later SetGachaInfo call with a
 * changed opened count moves the old table's main item type into LastRollItemTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuGachaData
{
    public enum Performance
    {
        SpiritBall,
        FriendPoint,
    }

    private DateTime? endDate_;
    private readonly Sprite banner_;

    public MenuGachaData(GachaMasterData master, GachaDischargePatternMasterData[] gachaLotteries)
    {
        Master = master;
        // An end date is kept only when the master's date is valid; otherwise EndDate stays null.
        if (Master.endDate_.IsValid)
        {
            endDate_ = Master.endDate_.DateTime;
        }
        banner_ = Master.LoadBanner();
        GachaLotteryInfo = gachaLotteries;

        NextRollTables = new Dictionary<MenuGacha.Type, GachaInfo>();
        LastRollItemTypes = new Dictionary<MenuGacha.Type, ItemType>();
    }

    public string GachaTitle { get { return Master.name_; } }
    public DateTime? EndDate { get { return endDate_; } }
    public Sprite GachaBanner { get { return banner_; } }
    public GachaMasterData Master { get; private set; }
    public Dictionary<MenuGacha.Type, GachaInfo> NextRollTables { get; private set; }
    public Dictionary<MenuGacha.Type, ItemType> LastRollItemTypes { get; private set; }
    public GachaDischargePatternMasterData[] GachaLotteryInfo { get; private set; }
    public Performance PerformanceId { get { return Master.stagingId_; } }
    /// <summary>
    /// True if at least one draw type currently has a non-null roll table; an empty dictionary
    /// gives false.
    /// </summary>
    public bool Buyable { get { return NextRollTables.Values.Any(x => x != null); } }

    /// <summary>
    /// When the type already has a table and the opened count differs (for example 3 stored and 4
    /// passed), the old table's main item type is saved as the last roll before being replaced. A
    /// null master stores null, which removes that type from Buyable.
    /// </summary>
    public void SetGachaInfo(MenuGacha.Type gachaType, GachaRollTableMasterData master, int openedNum)
    {
        var old = NextRollTables.GetValueOrDefault(gachaType);
        if (old != null && old.openedNum_ != openedNum)
        {
            LastRollItemTypes[gachaType] = old.masterData_.GetMainItemType();
        }

        NextRollTables[gachaType] = (master == null) ? null : new GachaInfo(master, openedNum);
    }

    private void SetLastGachaInfo(MenuGacha.Type type, ItemType itemType)
    {
        LastRollItemTypes[type] = itemType;
    }

    public ItemType GetLastGachaItemType(MenuGacha.Type type)
    {
        // Types with no recorded last roll return ItemType.None.
        return LastRollItemTypes.GetValueOrSeed(type, ItemType.None);
    }

    public GachaInfo OneShotGacha()
    {
        return GetGachaInfo(MenuGacha.Type.Single);
    }

    public GachaInfo TenShotGacha()
    {
        return GetGachaInfo(MenuGacha.Type.Multi);
    }

    public GachaInfo GetGachaInfo(MenuGacha.Type gachaType)
    {
        return NextRollTables.GetValueOrDefault(gachaType);
    }

    public static MenuGachaData Load(Web.ResponseGachaGetViewableGachaList.Gacha gacha, GachaRollTableMasterDataBundle rollTableBundle, GachaDischargePatternMasterDataBundle dischargePatternBundle)
    {
        var master = GachaMasterData.Load(gacha.id);
        if (master == null)
        {
            return null;
        }
        // Gathers the valid discharge pattern ids from every roll table of this gacha, removes
        // duplicate ids, and drops ids whose pattern the bundle cannot resolve.
        var gachaLotteries = rollTableBundle.GetRollTablesOf(master.id_)
            .SelectMany(x => x.AllValidDischargePatternId)
            .Distinct()
            .Select(x => dischargePatternBundle.GetPattern(x))
            .Where(x => x != null)
            .ToArray();

        var data = new MenuGachaData(master, gachaLotteries);

        var gacha1Table = rollTableBundle.GetRollTable(gacha.gacha_1_roll_table_master_id);
        data.SetGachaInfo(MenuGacha.Type.Single, gacha1Table, gacha.gacha_1_opened_num);

        var gacha10Table = rollTableBundle.GetRollTable(gacha.gacha_10_roll_table_master_id);
        data.SetGachaInfo(MenuGacha.Type.Multi, gacha10Table, gacha.gacha_10_opened_num);

        // An opened count above 1 means an earlier table exists at count minus 1; for example, an
        // opened count of 3 looks up the table for 2. The result is stored under that table's own
        // GachaType.
        if (gacha.gacha_10_opened_num > 1)
        {
            var lastGacha10 = rollTableBundle.GetRollTable(master, true, gacha.gacha_10_opened_num - 1);
            if (lastGacha10 != null)
            {
                data.SetLastGachaInfo(lastGacha10.GachaType, lastGacha10.GetMainItemType());
            }
        }

        if (gacha.gacha_1_opened_num > 1)
        {
            var lastGacha1 = rollTableBundle.GetRollTable(master, false, gacha.gacha_1_opened_num - 1);
            if (lastGacha1 != null)
            {
                data.SetLastGachaInfo(lastGacha1.GachaType, lastGacha1.GetMainItemType());
            }
        }

        return data;
    }

    /// <summary>
    /// Pairs a roll table with the price data built from it and with the opened count that
    /// SetGachaInfo compares to detect a new roll.
    /// </summary>
    public class GachaInfo
    {
        public readonly GachaRollTableMasterData masterData_;
        public readonly MenuGachaPriceData priceData_;
        public readonly int openedNum_;

        public GachaInfo(GachaRollTableMasterData rollTable, int openedNum)
        {
            masterData_ = rollTable;
            priceData_ = new MenuGachaPriceData(rollTable);
            openedNum_ = openedNum;
        }
    }

    /// <summary>
    /// Item types other than spirit ball, Zenny and lottery card, including None, fall back to the
    /// friend point icon. Every branch loads synchronously.
    /// </summary>
    public static MenuImageHolderData GetConsumeImage(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.SpiritBall:
                return Singleton<MenuImageManager>.Instance.GetIconConsumableItem("SpiritBall", MenuImageLoadType.Sync);
            case ItemType.Zenny:
                return Singleton<MenuImageManager>.Instance.GetIconConsumableItem("Zenny", MenuImageLoadType.Sync);
            case ItemType.LotteryCard:
                return Singleton<MenuImageManager>.Instance.GetIconConsumableItem("TicketGacha", MenuImageLoadType.Sync);
            default:
                return Singleton<MenuImageManager>.Instance.GetIconConsumableItem("FriendPoint", MenuImageLoadType.Sync);
        }
    }
}
