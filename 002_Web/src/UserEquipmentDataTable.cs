/*
 * Holds the player's individual equipment pieces keyed by unique ID, since several pieces can
 * share one master ID. The inherited AddItem(id, num) is reused with its second argument carrying
 * the unique ID, which reaches AddItemImpl as uniqId. Init feeds server data through that path and
 * then applies each piece's reinforce level. Stock for a master ID is the number of pieces with
 * that master ID. AddItem therefore returns true when a new unique ID is added and false when an
 * existing one is replaced by a piece with the same master ID.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public class UserEquipmentDataTable : UserItemDataTableBase
{
    /// <summary>
    /// Maps each unique ID to its piece.
    /// </summary>
    private Dictionary<int, MenuEquipmentData> Table { get; set; }
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserEquipmentDataTable(UserPossessionData possessions) : base(possessions)
    {
        Table = new Dictionary<int, MenuEquipmentData>();
    }


    //-------------------------------------------------------------------------
    // パブリックメソッド
    //-------------------------------------------------------------------------

    public MenuEquipmentData GetItemOrDefault(int uniqId)
    {
        // Returns null when no piece has this unique ID.
        return Table.GetValueOrDefault(uniqId);
    }

    public IEnumerable<MenuEquipmentData> Values
    {
        get
        {
            return Table.Values;
        }
    }

    public int Count
    {
        get { return Table.Count; }
    }

    public override int GetStockNum(int masterId)
    {
        // Scans every piece, so the cost grows with the collection; e.g. three pieces of master 10
        // give 3.
        return Table.Values.Count((x) => x.Data.MasterId == masterId);
    }

    public override void Clear()
    {
        Table.Clear();
    }

    protected override void AddItemImpl(int masterId, int uniqId, object option)
    {
        // An unknown master ID adds nothing, so the lookup that follows in Init gets null and
        // skips the reinforce level.
        var data = EquipmentData.Load(masterId);
        if (data == null)
        {
            return;
        }

        data.UniqueId = uniqId;

        // A repeated unique ID replaces the stored piece with one newly built from master data, so
        // values set on the old piece are not carried over.
        if (Table.ContainsKey(uniqId))
        {
            Table[uniqId] = new MenuEquipmentData(data);
        }
        else
        {
            Table.Add(uniqId, new MenuEquipmentData(data));
        }
    }

    protected override void SubItemImpl(int id, int num, object option)
    {
        // A negative second argument to AddItem lands here and throws instead of removing
        // anything; removal goes through RemoveItem by unique ID.
        throw new ArgumentException("can not decrease equipment");
    }

    public void AddItem(MenuEquipmentData equip)
    {
        // Dictionary.Add throws ArgumentException when the unique ID is already held, whereas
        // AddItemImpl replaces the existing piece.
        Table.Add(equip.Data.UniqueId, equip);
    }

    public void Init(Web.ResponseSaveDataDownload.Equipment[] equipments)
    {
        // Starts from an empty table, so the result mirrors the downloaded list.
        Clear();

        foreach (var equipment in equipments.SelfOrEmpty())
        {
            // The second argument is the unique ID, not a count.
            AddItem(equipment.equipment_master_id, equipment.id);

            var menuEquipmentData = GetItemOrDefault(equipment.id);
            if (menuEquipmentData != null)
            {
                // Set after adding because AddItemImpl builds each piece purely from master data.
                menuEquipmentData.Data.ReinforceLevel = equipment.reinforce_level;
            }
        }
    }

    //-------------------------------------------------------------------------
    // UserItemDataTableBase メソッド
    //-------------------------------------------------------------------------

    public override bool RemoveItem(int uniqId)
    {
        // Takes a unique ID, while GetStockNum and IsValidItem take master IDs.
        return Table.Remove(uniqId);
    }

    public override bool IsValidItem(int id)
    {
        return EquipmentMasterData.Load(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return EquipmentItemData.Load(idOrAmount);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        if (reward.equipments == null)
        {
            reward.equipments = new List<Web.Reward.Equipment>();
        }
        reward.equipments.Add(new Web.Reward.Equipment() { equipment_master_id = master.itemId_, how = how.ToString() });
    }
}
