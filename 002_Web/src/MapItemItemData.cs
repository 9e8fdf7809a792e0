/*
 * Wraps a map-item master record as an ItemData with no rarity, taking name and description from
 * the record. The icon sprite is loaded by the record's icon name on first access. Load returns
 * null for an unknown id, which is what MapItemData.IsValid ends up reflecting.
 */
using System;
using UnityEngine;


public class MapItemItemData : ItemData
{   
    private MapItemMasterData master_;

    private MapItemItemData(MapItemMasterData master)
    {
        master_ = master;
    }

    public MapItemMasterData MasterData { get { return master_; } }
    public override string Name { get { return master_.Name; } }
    public override string Description { get { return master_.Description; } }
    public override RarityValue.Type Rarity { get { return RarityValue.Type.None; } }

    protected override void LoadIcon()
    {
        IconImpl = ItemIconUtility.LoadItemSprite( master_.IconName );
    }

    public static MapItemItemData Load(int id)
    {
        MapItemMasterData master = MapItemMasterData.Load(id);
        if (master == null)
        {
            return null;
        }
        return new MapItemItemData(master);
    }

}
