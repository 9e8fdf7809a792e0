/*
 * Bundles one reward's master data with the gift item info built from its type, id and amount,
 * plus an optional icon for the event point.
 */
using UnityEngine;

public class MenuEventRewardPlateInfo
{
    EventPointRewardMasterData masterData_ = null;
    MenuGiftItem.ItemInfo giftInfo_ = null;
    Sprite pointIcon_ = null;

    public MenuEventRewardPlateInfo(EventPointRewardMasterData masterData, Sprite pointIcon)
    {
        masterData_ = masterData;
        // The item info is built once, at construction, from itemType_, itemId_ and itemNum_.
        giftInfo_ = new MenuGiftItem.ItemInfo(masterData_.itemType_, masterData_.itemId_, masterData_.itemNum_);
        pointIcon_ = pointIcon;
    }
    /// <summary>
    /// This overload leaves PointIcon null.
    /// </summary>
    public MenuEventRewardPlateInfo(EventPointRewardMasterData masterData) : this(masterData, null) { }

    public MenuGiftItem.ItemInfo ItemInfo { get { return giftInfo_; } }
    public EventPointRewardMasterData MasterData { get { return masterData_; } }
    public Sprite PointIcon { get { return pointIcon_; } }
}
