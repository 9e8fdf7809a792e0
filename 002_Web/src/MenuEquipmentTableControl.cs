/*
 * Drives the equipment list screen: it builds the list layout under a parent, wires up the
 * category tab and shows an owned/limit counter. Showing a category runs as a coroutine that hides
 * every entry, sorts the holder, waits for the sort to finish, and then passes the category's
 * entries, sort type and filter to the tab control. Category changes arrive through
 * SetActiveItems, which cancels any setup still running before it starts a new one. Rearray stores
 * a new filter or sort and replays the same coroutine, and a category setup started meanwhile
 * waits on isRunningRearray_ until the rearrangement finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UniRx;
using TMPro;

public class MenuEquipmentTableControl
{
    private MenuEquipmentSortHolder holder_;

    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Equipment/List");
    private Transform parent_;

    private MenuAnimatorObject animObj_;
    private MenuColorText numeratorText_;
    private MenuColorText denominatorText_;
    private MenuColorText slashText_;

    private MenuEquipmentFilter filterItems_;
    private MenuProperty.SortType sortType_;
    private MenuEquipmentTableTabControl tabCtrl_;

    /// <summary>
    /// isNeedRearray_ marks the list as dirty, isRunningRearray_ is true while Rearray's coroutine
    /// runs, and isSetting_ is true while a category setup is in progress.
    /// </summary>
    private bool isNeedRearray_;
    private bool isRunningRearray_;
    private bool isSetting_;

    public MenuEquipmentTableControl(Transform parent, MenuEquipmentSortHolder holder, MenuProperty.SortType sortType)
    {
        parent_ = parent;
        holder_ = holder;
        animObj_ = new MenuAnimatorObject(parent_, cacheObj_.I, "EquipmentList");
        Transform target = animObj_.RootObject.transform;
        // The list starts at zero scale, so it is not visible until its scale is changed
        // elsewhere.
        target.localScale = Vector3.zero;

        tabCtrl_ = new MenuEquipmentTableTabControl(target);
        Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        tabCtrl_.Tab.SetDrawingCamera(camera);

        numeratorText_ = new MenuColorText(target.Find("Counter/YaorozuPossession").GetComponent<TextMeshProUGUI>());
        denominatorText_ = new MenuColorText(target.Find("Counter/YaorozuMax").GetComponent<TextMeshProUGUI>());
        slashText_ = new MenuColorText(target.Find("Counter/Slash").GetComponent<TextMeshProUGUI>());
        sortType_ = sortType;
        filterItems_ = null;
        isNeedRearray_ = true;
        isRunningRearray_ = false;
        isSetting_ = false;

        // SetActiveItems always returns true, so the tab always accepts the new category.
        tabCtrl_.Tab.RegisterCategoryChangeAction(SetActiveItems);

        PlayerData playerData = Singleton<LoadUserData>.Instance.Data.Player;

        SetCount(holder_.Holder.DataList.Count(), playerData.EquipmentLimit);
    }

    public Transform Root { get { return animObj_.RootObject.transform; } }
    public MenuInOutAnimator Animator { get { return animObj_.Animator; } }

    public void Setup()
    {
        SetActiveItems(tabCtrl_.Tab.CategoryId);
    }

    private bool SetActiveItems(EquipmentCategory categoryId)
    {
        // A setup that is still running is abandoned first: its coroutine component is stopped and
        // destroyed, and the tab's temporary plates are discarded. Only then does a fresh
        // component run the coroutine for the new category.
        if (isSetting_)
        {
            var oldComponent = parent_.gameObject.GetComponent<MenuCoroutineComponent>();
            if (oldComponent != null)
            {
                oldComponent.StopAllCoroutines();
                UnityEngine.Object.Destroy(oldComponent);
            }
            tabCtrl_.DestroyTempporaryPlate();
            isSetting_ = false;
        }
        isSetting_ = true;
        var component = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
        component.SetCoroutine(new MenuCoroutineFunc<EquipmentCategory, bool>(SetActiveItemCoroutine, categoryId, true));
        return true;
    }

    private IEnumerator SetActiveItemCoroutine(EquipmentCategory categoryId, bool isCheckWait)
    {
        isSetting_ = true;
        // Category switches pass isCheckWait as true and wait for a running Rearray. Rearray
        // passes false so that it does not wait on itself.
        yield return new WaitWhile(() => isCheckWait && isRunningRearray_);

        // Every entry is hidden first, so only the entries the tab control reactivates stay
        // visible.
        holder_.Holder.DataList
            .ForEach(info =>
            {
                info.SetActive(false);
            });

        holder_.SortBy(sortType_);
        yield return new WaitWhile(() => holder_.IsSorting);

        List<MenuEquipmentInfo> categoryItem = holder_.GetCategoryData(categoryId);
        yield return tabCtrl_.SetActiveItemCoroutine(categoryId, categoryItem, sortType_, filterItems_, isCheckWait);

        isSetting_ = false;
    }

    public void Rearray(MenuEquipmentFilter filterItems, MenuProperty.SortType id)
    {
        // A call made while a rearrangement is running is dropped entirely, and the filter's
        // change flags are left untouched.
        if (isRunningRearray_)
        {
            return;
        }

        // A changed filter or a different sort type marks the list dirty. The filter's change
        // flags are then cleared, so the same change is not counted on the next call.
        if (filterItems.IsChange() || sortType_ != id)
        {
            NeedRearray();
        }

        filterItems.ClearChange();

        if (!isNeedRearray_)
        {
            return;
        }

        isNeedRearray_ = false;
        filterItems_ = filterItems;
        sortType_ = id;
        // The coroutine is started through UniRx with an empty subscription, and nothing waits on
        // its completion.
        Observable.FromCoroutine(Rearray).Subscribe();
    }

    protected virtual IEnumerator Rearray()
    {
        isRunningRearray_ = true;
        holder_.SortBy(sortType_);
        yield return new WaitWhile(() => holder_.IsSorting);

        EquipmentCategory categoryId = tabCtrl_.Tab.CategoryId;
        // Only a category the tab control has registered is rebuilt. Otherwise just the holder's
        // order changes.
        if (tabCtrl_.IsRegisterCategory(categoryId))
        {
            yield return SetActiveItemCoroutine(categoryId, false);
        }

        isRunningRearray_ = false;
        yield return null;
    }

    public void NeedRearray()
    {
        isNeedRearray_ = true;
    }

    public void SetCount(int num, int den)
    {
        // Any count above the limit flags all three counter texts. For example, 101 of 100 is
        // flagged, while 100 of 100 is not.
        bool flag = num > den;
        numeratorText_.Set(num.ToString(), flag);
        denominatorText_.Set(den.ToString(), flag);
        slashText_.Set(slashText_.Contents, flag);
    }

    public void RegisterPlateButtonCallback(Action<MenuEquipmentData> action)
    {
        tabCtrl_.RegisterPlateButtonCallback(action);
    }

    public void RegisterSortFilterCallback(Action<string, string> action)
    {
        tabCtrl_.RegisterSortFilterCallback(action);
    }

    public void UpdateEquipmentPlate()
    {
        // After the plates are refreshed, the counter is recomputed from the holder's current
        // entry count.
        List<MenuEquipmentInfo> list = holder_.Holder.DataList;
        tabCtrl_.UpdateEquipmentPlate(list);

        PlayerData playerData = Singleton<LoadUserData>.Instance.Data.Player;

        SetCount(holder_.Holder.DataList.Count(), playerData.EquipmentLimit);
    }

    public void UpdateSwipe()
    {
        tabCtrl_.Tab.UpdateSwipe();
    }
}
