/*
 * Wraps a material master record as an ItemData, forwarding name, description and rarity. Unlike
 * the other wrappers its constructor is public, so a record can be wrapped directly without Load's
 * null check.
 */
using UnityEngine;


public class MaterialItemData : ItemData
{
    private MaterialMasterData master_;

    public MaterialItemData(MaterialMasterData master)
    {
        master_ = master;
    }
    public MaterialMasterData MasterData { get { return master_; } }

    public override string Name
    {
        get { return master_.materialName_; }
    }
    public override string Description
    {
        get { return master_.description_; }
    }
    public override RarityValue.Type Rarity
    {
        get { return master_.rarity_; }
    }
    protected override void LoadIcon()
    {
        base.LoadIcon();
        
        Sprite icon = null;
        // The sprite is chosen from both the icon name and the element, and it comes back through
        // the out parameter.
        MaterialIconUtility.LoadAllMateriallSprite(
            master_.iconName_, master_.element_,
            out icon);
        IconImpl = icon;
    }

    public static MaterialItemData Load(int id)
    {
        var master = MaterialMasterData.Load(id);
        if (master == null) return null;
        return new MaterialItemData(master);
    }
}
