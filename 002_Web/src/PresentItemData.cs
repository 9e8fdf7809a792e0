/*
 * Wraps a present-item master record as an ItemData that overrides only Name and LoadIcon, so
 * Description and Rarity keep the base defaults ("None" and no rarity). Load ignores num and
 * returns null for an unknown id.
 */
using UnityEngine;


public class PresentItemData : ItemData
{
    private PresentItemMasterData masterData_;

    PresentItemData(PresentItemMasterData masterData)
    {
        masterData_ = masterData;
    }

    public PresentItemMasterData MasterData
    {
        get { return masterData_; }
    }

    public override string Name
    {
        get { return masterData_.name_; }
    }

    protected override void LoadIcon()
    {
        IconImpl = ItemIconUtility.LoadPresentItemSprite(masterData_.iconName_);
    }

    public static PresentItemData Load(int id, int num = 0)
    {
        PresentItemMasterData master = PresentItemMasterData.Load(id);
        if (master == null)
        {
            return null;
        }
        return new PresentItemData(master);
    }
}
