/*
 * Wraps an equipment master record as an ItemData, taking the name and rarity from the record. The
 * icon sprite is loaded from the record's icon field on first access.
 */
using UnityEngine;

public class EquipmentItemData : ItemData
{
    private EquipmentMasterData master_;

    EquipmentItemData(EquipmentMasterData master)
    {
        master_ = master;
    }
    public EquipmentMasterData MasterData { get { return master_; } }

    public override string Name
    {
        get { return master_.name_; }
    }
    public override string Description
    {
        get
        {
            // The description is built from primal strength: a primalStrength_ of 12 gives
            // "str:12".
            return "str:" + master_.primalStrength_;
        }
    }
    public override RarityValue.Type Rarity
    {
        get { return master_.rarity_; }
    }
    protected override void LoadIcon()
    {
        IconImpl = EquipmentIconUtility.LoadIconSprite(master_.icon_);
    }

    public static EquipmentItemData Load(int id)
    {
        var master = EquipmentMasterData.Load(id);
        if (master == null) return null;
        return new EquipmentItemData(master);
    }
}
