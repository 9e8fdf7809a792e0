/*
 * Holds materials as counted menu items keyed by material master ID. LoadItem wraps master data
 * for IDs not yet held. All counting, clamping and display capping come from the shared menu item
 * table. Init replaces the contents with the downloaded material records.
 */
using System.Collections.Generic;

public class UserMaterialDataTable : UserMenuItemDataTable<MenuMaterialData, MaterialMasterData>
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserMaterialDataTable(UserPossessionData possessions) : base(possessions) { }


    //-------------------------------------------------------------------------
    // オーバーライドメソッド
    //-------------------------------------------------------------------------

    protected override MenuMaterialData LoadItem(int id)
    {
        // A null result leaves the ID out of the table.
        var materialData = MaterialMasterData.Load(id);
        if (materialData == null)
        {
            return null;
        }

        return new MenuMaterialData(materialData);
    }

    public void Init(Web.ResponseSaveDataDownload.Material[] materials)
    {
        // Cleared first; a material ID that appears twice accumulates both counts.
        Clear();

        foreach (var material in materials.SelfOrEmpty())
        {
            AddItem(material.material_master_id, material.material_num);
        }
    }

    //-------------------------------------------------------------------------
    // UserItemDataTableBase メソッド
    //-------------------------------------------------------------------------

    public override bool IsValidItem(int id)
    {
        return MaterialMasterData.Load(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return MaterialItemData.Load(idOrAmount);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        if (reward.materials == null)
        {
            reward.materials = new List<Web.Reward.Material>();
        }
        // Adds one entry per call with ID, amount and acquisition method.
        reward.materials.Add(new Web.Reward.Material() { item_id = master.itemId_, item_num = master.itemNum_, how = how.ToString() });
    }
}
