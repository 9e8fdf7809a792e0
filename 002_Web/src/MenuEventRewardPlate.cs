/*
 * Wraps one event-point reward plate and chooses its concrete kind once, at construction, from two
 * tests on the reward's data. The first test is whether the master data's loopStart_ is above
 * zero, which selects a Loop variant. The second splits Zenny rewards from count-based items and
 * from other items. The chosen plate is kept twice: as the base type for visibility, height and
 * master data, and as the position-next interface. Once Destroy has run, every method falls back
 * to a neutral result.
 */
using UnityEngine;

using System;

public class MenuEventRewardPlate
{
    MenuEventRewardPlateBase plate_ = null;
    IMenuEventRewardPosNext posNext_ = null;

    public MenuEventRewardPlate(Transform parent, MenuEventRewardPlateInfo info)
    {
        // Any loopStart_ above zero selects the Loop plates; zero or a negative value selects the
        // plain ones.
        if (info.MasterData.loopStart_ > 0)
        {
            // Zenny is tested before IsUseCount, so a Zenny reward always gets a Zenny plate
            // whatever its count flag says.
            if (info.ItemInfo.Type == ItemType.Zenny)
            {
                MenuEventRewardZennyLoop item = new MenuEventRewardZennyLoop(parent, info);
                // Initialize instantiates the UI object and measures its height, so it must run
                // before the plate is shown or measured.
                item.Initialize();
                posNext_ = (IMenuEventRewardPosNext)item;
                plate_ = (MenuEventRewardPlateBase)item;
            }
            else if (info.ItemInfo.IsUseCount)
            {
                MenuEventRewardCountLoop item = new MenuEventRewardCountLoop(parent, info);
                item.Initialize();
                posNext_ = (IMenuEventRewardPosNext)item;
                plate_ = (MenuEventRewardPlateBase)item;
            }
            else
            {
                MenuEventRewardItemLoop item = new MenuEventRewardItemLoop(parent, info);
                item.Initialize();
                posNext_ = (IMenuEventRewardPosNext)item;
                plate_ = (MenuEventRewardPlateBase)item;
            }
        }
        else
        {
            if (info.ItemInfo.Type == ItemType.Zenny)
            {
                MenuEventRewardZenny item = new MenuEventRewardZenny(parent, info);
                item.Initialize();
                posNext_ = (IMenuEventRewardPosNext)item;
                plate_ = (MenuEventRewardPlateBase)item;
            }
            else if (info.ItemInfo.IsUseCount)
            {
                MenuEventRewardCount item = new MenuEventRewardCount(parent, info);
                item.Initialize();
                posNext_ = (IMenuEventRewardPosNext)item;
                plate_ = (MenuEventRewardPlateBase)item;
            }
            else
            {
                MenuEventRewardItem item = new MenuEventRewardItem(parent, info);
                item.Initialize();
                posNext_ = (IMenuEventRewardPosNext)item;
                plate_ = (MenuEventRewardPlateBase)item;
            }
        }
    }

    public void SetActive(bool isActive)
    {
        if (plate_ == null) return;
        plate_.SetActive(isActive);
    }

    /// <summary>
    /// Both references are cleared together, so afterwards IsActive gives false, GetHeight gives 0,
    /// and the getters give null.
    /// </summary>
    public void Destroy()
    {
        if (plate_ == null) return;
        plate_.Destroy();
        plate_ = null;
        posNext_ = null;
    }

    public bool IsActive()
    {
        if (plate_ == null) return false;
        return plate_.IsActive;
    }

    public float GetHeight()
    {
        if (plate_ == null) return 0.0f;
        return plate_.Height;
    }

    /// <summary>
    /// The spawn point of the next reward, taken from the plate's PosNextReward child when the
    /// plate has one.
    /// </summary>
    public Transform GetPosNextReward()
    {
        if (posNext_ == null) return null;
        return posNext_.PosNextReward();
    }

    public EventPointRewardMasterData GetMasterData()
    {
        if (plate_ == null) return null;
        return plate_.MasterData;
    }
}
