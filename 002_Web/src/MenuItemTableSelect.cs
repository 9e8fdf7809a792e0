/*
 * Item list variant that hides the Quest tab and the list scrollbar and opens a detail dialog for
 * tapped items. Each GetOnClick overload records an ItemInfo of the matching ItemType, keyed by
 * the item's display name, before returning the base handler. ShowDetail looks up that name and,
 * if it is found, fills and shows MenuItemDetail. Items with the same name overwrite each other,
 * so the last one registered wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuItemTableSelect : ItemListSelectBase
{
    /// <summary>ダイアログのゲームオブジェクト</summary>
    private GameObject dialogObj_;

    private MenuItemDetail detail_;

    private Dictionary<string, MenuGiftItem.ItemInfo> dict_;

    private object mutex_;

    //========================================================================
    // イベントメッセージ
    //========================================================================
    
    protected override void Awake()
    {
        base.Awake();
        this.detail_ = new MenuItemDetail(base.transform);
        this.dict_ = new Dictionary<string, MenuGiftItem.ItemInfo>();
        this.mutex_ = new object();
        
        Transform currentScroll = base.transform.Find("PosItemListScroll/ItemListScroll/scroll/Scrollbar");
        // Hides the scrollbar object of the item list scroll.
        currentScroll.gameObject.SetActive(false);
    }

    //========================================================================
    // プロテクテッド
    //========================================================================

    protected override bool IsAvailableTab(Tab tab)
    {
        bool result = true;

        // Every tab is available except Quest.
        if (tab == Tab.Quest)
        {
            result = false;
        }

        return result;
    }

    protected override void ShowDetail(ItemListIconPlate icon, string name, string description, int num)
    {
        MenuGiftItem.ItemInfo item;
        // A name that no GetOnClick overload recorded leaves the detail dialog closed.
        if(!this.dict_.TryGetValue(name, out item)) {
            return;
        }
        this.detail_.SetMaterialData(item, icon);
        this.detail_.SetActive(true);
    }

    protected override Action<ItemListIconPlate> GetOnClick(MenuMaterialData item)
    {
        // The lock serializes writes to dict_ across the overloads. ShowDetail reads the
        // dictionary without taking it.
        lock(mutex_) {
            this.dict_[item.MasterData.materialName_] = new MenuGiftItem.ItemInfo(ItemType.Material, item.MasterData.id_, item.Count);
        }
        return base.GetOnClick(item);
    }

    protected override Action<ItemListIconPlate> GetOnClick(MenuLotteryCardData item)
    {
        lock(mutex_) {
            this.dict_[item.MasterData.name_] = new MenuGiftItem.ItemInfo(ItemType.LotteryCard, item.MasterData.id_, item.Count);
        }
        return base.GetOnClick(item);
    }

    protected override Action<ItemListIconPlate> GetOnClick(MenuWarTicketData item)
    {
        lock(mutex_) {
            this.dict_[item.MasterData.name_] = new MenuGiftItem.ItemInfo(ItemType.WarTicket, item.MasterData.id_, item.Count);
        }
        return base.GetOnClick(item);
    }

    protected override Action<ItemListIconPlate> GetOnClick(MenuPresentItemData item)
    {
        lock(mutex_) {
            this.dict_[item.MasterData.name_] = new MenuGiftItem.ItemInfo(ItemType.PresentItem, item.MasterData.id_, item.Count);
        }
        return base.GetOnClick(item);
    }

    protected override Action<ItemListIconPlate> GetOnClick(MapItemData item)
    {
        lock(mutex_) {
            // Map items are keyed by Name and use Id and Num instead of master data fields.
            this.dict_[item.Name] = new MenuGiftItem.ItemInfo(ItemType.MapItem, item.Id, item.Num);
        }
        return base.GetOnClick(item);
    }
}
