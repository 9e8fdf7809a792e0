/*
 * Runs a swipeable gacha carousel with two MenuGachaPlate objects. The front plate shows the
 * current page. During a swipe, the back plate is filled with the target page, and the two swap
 * when MenuSwipeMove switches. Pages follow the order of masterList_.Keys, captured at Init, which
 * rebuilds every child of the parent transform. Update advances the swipe and moves both plates to
 * its positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using starling;
using System.Linq;
using System;
using TMPro;

public class MenuGachaPlateControl
{
    MenuGachaPlate front_;
    MenuGachaPlate back_;
    MenuPanelObject panelObj_;
    MenuSwipeMove swipeMove_;
    readonly MenuGachaMasterList masterList_;
    int pageIndex_;
    /// <summary>
    /// Maps page index to gacha id, as a snapshot of the master list keys taken at each Init.
    /// </summary>
    List<int> pageKey_;
    /// <summary>
    /// Set when gacha id 1 is in the list. In that state only one page symbol is created and Update
    /// never moves the plates.
    /// </summary>
    bool isTutorial_ = false;

    starling.CachedGameObject cachePlate_     = new CachedGameObject("UI/Gacha/GachaPlate");
    starling.CachedGameObject cacheBanner_    = new CachedGameObject("UI/Gacha/GachaBanner");
    starling.CachedGameObject cacheIcon_      = new CachedGameObject("UI/Gacha/ConsumeIcon");

    public readonly UnityEngine.Transform transform_;

    public MenuGachaPlateControl(UnityEngine.Transform parent, MenuGachaMasterList masterList)
    {
        masterList_ = masterList;
        transform_ = parent;
        Init(0);
    }
    public int PageIndex
    {
        get
        {
            return pageIndex_;
        }
    }
    public MenuGachaPlate Current
    {
        get
        {
            // If the front plate's gacha is gone from the master list, the carousel is rebuilt at
            // page 0 before the plate is returned.
            if(masterList_.GetDataOrDefault(front_.GachaId) == null)
            {
                Init(0);
            }
            return front_;
        }
    }
    public void Init(int pageIndex)
    {
        // Destroys the old plates and swipe panel, so plate references handed out earlier no
        // longer point at live objects.
        transform_.DestroyChildren();
        isTutorial_ = (masterList_.GetDataOrDefault(1) != null);
        front_ = new MenuGachaPlate(transform_, "GachaBannar1", cachePlate_.I, cacheBanner_.I, cacheIcon_.I);
        back_ = new MenuGachaPlate(transform_, "GachaBannar2", cachePlate_.I, cacheBanner_.I, cacheIcon_.I);
        var frontTrans = cachePlate_.I.transform;
        var bannerTrans = frontTrans.Find("PosGachaBannar") as RectTransform;
        // The swipe panel sits over the template plate's banner, matches the banner's size and is
        // fully transparent, so it only catches input.
        UnityEngine.Vector3 touchPanelPos = frontTrans.localPosition + bannerTrans.localPosition;
        panelObj_ = new MenuPanelObject(transform_, "SwipePanel", touchPanelPos, bannerTrans.sizeDelta, new Color(0f, 0f, 0f, 0f));
        panelObj_.Object.AddComponent<MenuSwipeComponent>();

        //先頭ページ番号を初期化.
        pageIndex_ = pageIndex;

        swipeMove_ = new MenuSwipeMove(
            SetupCallback,
            SwitchCallback,
            SetActiveFrontObject,
            SetActiveBackObject,
            pageIndex_);

        swipeMove_.Initialize(panelObj_.Object, frontTrans.localPosition, UnityEngine.Screen.width + 60);
        UnityEngine.Transform subParent = transform_.parent.Find("PageControll");
        subParent.DestroyChildren();
        swipeMove_.CreatePageSymbol(subParent, (isTutorial_ ? 1 : masterList_.Count));
        // Keys must be captured before SetupFront, which reads pageKey_ through GetGachaDataOf.
        pageKey_ = masterList_.Keys.ToList();
        SetupFront();
        back_.SetActive(false);
    }
    public void Update()
    {
        // With zero or one gacha there is nothing to swipe to, so the plates stay in place.
        if (masterList_.Count <= 1)
        {
            return;
        }
        if(isTutorial_)
        {
            return;
        }
        swipeMove_.Update();
        front_.SetPosition(swipeMove_.FrontPosition);
        back_.SetPosition(swipeMove_.BackPosition);
    }
    void SetupCallback(int index)
    {
        back_.SetActive(true);
        back_.Setup(GetGachaDataOf(index));
    }
    void SwitchCallback(int index)
    {
        // The outgoing front is hidden before the swap, after which it becomes the back plate that
        // is reused for the next swipe.
        front_.SetActive(false);
        var tmp = front_;
        front_ = back_;
        back_ = tmp;
        pageIndex_ = index;
    }
    private void SetActiveFrontObject(bool isActive)
    {
        front_.SetActive(isActive);
    }
    private void SetActiveBackObject(bool isActive)
    {
        back_.SetActive(isActive);
    }
    public void SetupFront()
    {
        front_.Setup(GetGachaDataOf(pageIndex_));
    }
    MenuGachaData GetGachaDataOf(int index)
    {
        if(pageKey_.IsNullOrEmpty())
        {
            return null;
        }
        // The index is clamped to the key range. With 3 keys, index 5 reads key 2 and index -1
        // reads key 0.
        var gachaData = masterList_.GetDataOrDefault(pageKey_[Mathf.Clamp(index, 0, pageKey_.Count - 1)]);
        if (gachaData != null)
        {
            return gachaData;
        }
        //headerのTabが正しい場合はここを通らないはず（暫定対処
        Init(0);
        // Init refreshes pageKey_ from the master list, and the lookup is then retried with the
        // same index.
        return GetGachaDataOf(index);
    }
    public int GachaId2PageIndex(int gachaId)
    {
        // FindIndex returns -1 for an unknown id, which Max turns into page 0.
        return Mathf.Max(0, pageKey_.FindIndex((id) => { return id == gachaId; }));
    }
}
