/*
 * Builds and maintains the icon grid for a table. Setup creates one child object per holder entry,
 * spreads the work over frames under a time budget, then hands icon building to an action array.
 * Afterwards, Rearray compares the dialog's sort and filter with the current ones and, when
 * needed, runs RearrayCoroutine. That coroutine sorts the shared holder, copies it into the active
 * list, filters, resizes the scroll area, reorders the objects and shows the survivors. Icon taps
 * store the selection in info_ unless the dialog is open. The milestone's add buttons stay
 * disabled until setup ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class MenuYaorozuTableControl : MenuYaorozuTableCtrlBase {
	private MenuYaorozuSortHolder             sortHolder_;
    private System.Action<MenuYaorozuInfo>    addIconInfo_;
    private MenuYaorozuTableActiveItem        activeItem_;
    private ScrollRect                        scrollRect_;
    private GridLayoutGroup                   layoutGrp_;
    /// <summary>
    /// isNeedRearray_ is a pending request that Rearray consumes. isDoRearray_ is true while the
    /// coroutine runs, which blocks a second start and makes setup wait.
    /// </summary>
    private bool                              isNeedRearray_;
    private bool                              isDoRearray_;
    private MenuSortFilterMilestone           milestone_;
    private MenuSortFilterDialog<MenuYaorozuSortComponent, MenuYaorozuFilterComponent> sortFilter_;

	public MenuYaorozuTableControl(Transform root, GameObject layoutOrg, MenuYaorozuSortHolder holder, MenuProperty.SortType sortType, System.Action<MenuProperty.SortType> setSaveData, Action<MenuYaorozuInfo> addFunc) 
        : base(root, layoutOrg, sortType) {

        this.isNeedRearray_ = false;
        this.isDoRearray_ = false;
        this.addIconInfo_ = addFunc;
        this.sortHolder_ = holder;

        // The initial height is sized for the user's full list, before any filtering.
        SetScrollHeight(LoadUserData.Instance.Data.YaorozuList.Count);

        sortFilter_ = new MenuSortFilterDialog<MenuYaorozuSortComponent, MenuYaorozuFilterComponent>(root, "YaorozuSortFilterDialog", sortType, setSaveData);

        layoutGrp_ = GridRoot.GetComponent<GridLayoutGroup>();

        scrollRect_ = Layout.transform.Find("List/Scroll View").GetComponent<ScrollRect>();

        milestone_ = new MenuSortFilterMilestone();
        milestone_.Initialize(root, Layout.transform.Find("List/Scroll View/Viewport/Info"), SortButtonCallback);

        activeItem_ = new MenuYaorozuTableActiveItem();
        milestone_.SetSortFilter(CurrentSort, MenuProperty.FilteringString(activeItem_.IsFiltering));
        // Disabled here and re-enabled at the end of ProcSetup, so they cannot be pressed while
        // icons are still being built.
        foreach (var add_root in milestone_.Milestone.AddRoot) {
            if (add_root == null) {
                continue;
            }
            var button = add_root.GetComponent<Button>();
            if (button != null) {
                button.interactable = false;
            }
        }
    }

    public bool IsRunningRearray {
        get { return this.isDoRearray_; }
    }

    public MenuMilestone Milestone {
        get { return milestone_.Milestone; }
    }

    public TextMeshProUGUI MilestoneTitle {
        get { return milestone_.Title; }
    }

    public IEnumerator RearrayCoroutine() {
        this.isDoRearray_ = true;
        // 再配置開始
        sortStr_ = MenuProperty.SortType2String(sortType_);
        //　ソート
        var holder = sortHolder_.Holder;
        var holderData = holder.DataList;

        // Everything is hidden first, so only entries that survive the filter are shown again at
        // the end.
        holderData.ForEach(data => {
            data.SetActive(false);
        });
        // A sort type not listed here leaves whatever comparison the holder already had.
        switch (sortType_) {
            case MenuProperty.SortType.Element:  holder.SetSort(MenuYaorozuSortHolder.SortByElement);  break;
            case MenuProperty.SortType.Rarity:   holder.SetSort(MenuYaorozuSortHolder.SortByRarity);   break;
            case MenuProperty.SortType.NativeHp: holder.SetSort(MenuYaorozuSortHolder.SortByNativeHP);   break;
            case MenuProperty.SortType.TotalHp:  holder.SetSort(MenuYaorozuSortHolder.SortByTotalHP);  break;
            case MenuProperty.SortType.NativeSp: holder.SetSort(MenuYaorozuSortHolder.SortByNativeSP);   break;
            case MenuProperty.SortType.TotalSp:  holder.SetSort(MenuYaorozuSortHolder.SortByTotalSP);  break;
            case MenuProperty.SortType.NativeHit: holder.SetSort(MenuYaorozuSortHolder.SortByNativeHit); break;
            case MenuProperty.SortType.TotalHit: holder.SetSort(MenuYaorozuSortHolder.SortByTotalHit);  break;
            case MenuProperty.SortType.Level:    holder.SetSort(MenuYaorozuSortHolder.SortByLevel);     break;
            case MenuProperty.SortType.Tribe:    holder.SetSort(MenuYaorozuSortHolder.SortByTribe);     break;
            case MenuProperty.SortType.NativeStrength: holder.SetSort(MenuYaorozuSortHolder.SortByNativeStrength);   break;
            case MenuProperty.SortType.TotalStrength:  holder.SetSort(MenuYaorozuSortHolder.SortByTotalStrength);  break;
            case MenuProperty.SortType.New:      holder.SetSort(MenuYaorozuSortHolder.SortByNew);       break;
        }
        // ソート
        holder.Sort();
        // IFとの兼ね合いで1フレーム待つ
        yield return null;
        // 特定のユーザー情報を取得するメニューもあるので、
        // ここで処理を分ける
        activeItem_.SetItems(holderData);

        activeItem_.ProcFilter(filterItems_);
        // IFとの兼ね合いで1フレーム待つ
        yield return null;
        // 表示数更新
        var activeNum = activeItem_.Count;
        // スクロール領域の高さを再設定する
        SetScrollHeight(activeNum);
        // Sort実行
        activeItem_.SortBy();
        // 表示有効化
        activeItem_.SetActive();
        milestone_.SetSortFilter(CurrentSort, MenuProperty.FilteringString(activeItem_.IsFiltering));
        // 再配置終了
        isDoRearray_ = false;
        // IFとの兼ね合いで1フレーム待つ
        yield return null;
    }

    public void NeedRearray() {
        isNeedRearray_ = true;
    }

    /// <summary>
    /// Taps are ignored while the sort/filter dialog is open.
    /// </summary>
    private void ClickCallback(MenuYaorozuInfo info, bool isLongTap) {
        if (sortFilter_.IsActive) {
            return;
        }
		info_.select_	 = info;
		info_.isLongTap_ = isLongTap;
    }

	protected override IEnumerator ProcSetup()
	{
		// 再配置終了待ち
		yield return new WaitWhile(() => IsRunningRearray);
		// ソート終了待ち
		yield return new WaitWhile(() => sortHolder_.IsSorting);
        // 元キャラ上限設定待ち
        if (MenuResidentData.YaorozuMaxCount.IsSet == false) {
            // Setup does not go on until the max count has been set.
            yield return new WaitUntil(() => MenuResidentData.YaorozuMaxCount.IsSet);
        }
		var holderData = sortHolder_.Holder.DataList;
        activeItem_.SetItems(holderData);
        // Icons are created from a copy so a sort during the yields below does not shift entries.
        var setupData = holderData.ToList();

        // アイコン表示用Action配列
        var actionArray = new MenuListCoroutineActionArray<MenuYaorozuInfo>(Layout.transform, SetupIconInfo, layoutGrp_.constraintCount);
        // The budget comes from the menu settings when the MenuManager exists, and is 200 ms
        // otherwise. Each time it runs out, the loop yields one frame and restarts the timer.
        double watchMs = SingletonBehaviour<MenuManager>.IsValid ? SingletonBehaviour<MenuManager>.Instance.SettingData.YaorozuListScreenRigorControlMilliSec : 200;
        var   timeWatch = new MenuTimeWatcher(watchMs);
        timeWatch.Set();
        // 取得したデータから作成しておく
        for(var i=0;i < setupData.Count;++i){
            var index = i;
            var yaorozuInfo = setupData[index];
            var newObject = new GameObject("CharaIcon" + index);

            var rt = newObject.AddComponent<RectTransform>();
            rt.SetParent(GridRoot);
            rt.localPosition = new Vector3(0,0,0);
            rt.localScale = new Vector3(1,1,1);

            // Infoと紐づけをしておく
            yaorozuInfo.SetAttachObject(newObject);
            // Applies the entry's current active state to its newly attached object.
            yaorozuInfo.SetActive(yaorozuInfo.IsActive);

            actionArray.AddData(yaorozuInfo);

            if (timeWatch.IsOver() == true) {
                timeWatch.Set();
                yield return null;
            }
        }
        // The action array was given SetupIconInfo and the grid's column count. Setup waits until
        // it has processed all queued entries before enabling the buttons.
        actionArray.Proc();
        yield return null;
        yield return actionArray.WaitUntilFinish();

        foreach (var add_root in milestone_.Milestone.AddRoot) {
            if (add_root == null) {
                continue;
            }
            var button = add_root.GetComponent<Button>();
            if (button != null) {
                button.interactable = true;
            }
        }

        //　セットアップ終了
        IsSetup = true;
        yield return null;
    }

    /// <summary>
    /// Relies on ProcSetup having already attached the entry's object. The icon images start fully
    /// transparent before the asynchronous icon set coroutine runs.
    /// </summary>
    private void SetupIconInfo(MenuYaorozuInfo info) {
        var attachObject = info.AttachObject;

        var control = attachObject.AddComponent<MenuYaorozuTableInfoControl>();
        control.Initlalize(info);
        // アイコン生成
        var instanceObject = new MenuInstantiateObject(attachObject.transform, CharaIconUtility.IconPrefab, "CharaIcon", layoutGrp_.cellSize);
        var iconObject = instanceObject.GetObject();
        iconObject.SetActive(true);

        CharaIconUtility.ImageBundle item = new CharaIconUtility.ImageBundle(iconObject.transform);
        item.charaImage_.color = Color.clear;
        item.frameImage_.color = Color.clear;

        // アイコンの表示をコルーチンで行う
        var coroutine = iconObject.AddComponent<MenuCoroutineComponent>();
        coroutine.SetCoroutine(new MenuCoroutineFunc<Transform, YaorozuData>(MenuIconSetUtility.SetIconAsync, iconObject.transform, info.CharacterData.Data));

        // クリックイベント登録
        var exButton = iconObject.GetComponent<ExButton>();
        exButton.onClick.AddListener(() => 
        {
            ClickCallback(info, false);
        });
        exButton.OnLongPress.AddListener(() => {
            ClickCallback(info, true);
        });

        iconObject.AddComponent<MenuDisableLongTap>();

        control.GetSortInfo().CreateObject(layoutGrp_.cellSize);
        control.GetModeInfo().CreateObject(layoutGrp_.cellSize);
        control.GetLockInfo().CreateObject(layoutGrp_.cellSize);

        // The mode marker starts hidden. The select table turns it on for party members.
        control.GetModeInfo().SetActive(false);

        control.SetInfo(sortType_);
        // The optional hook from the constructor runs last, after the icon is fully set up.
        if (addIconInfo_ != null) {
            addIconInfo_(info);
        }
    }

    public void SetExceptYaorozu(YaorozuData data) {
        activeItem_.SetExceptYaorozu(data);
        NeedRearray();
    }

    public void AddExceptItem(YaorozuData data) {
        activeItem_.AddExceptItem(data);
        NeedRearray();
    }

    /// <summary>
    /// Unlike the two methods above, this does not request a rearray, so the cleared exclusion only
    /// shows after the next rearray runs.
    /// </summary>
    public void ClearExceptYaorozu() {
        activeItem_.ClearExceptYaorozu();
    }

    /// <summary>
    /// While the coroutine runs, the call is ignored. Otherwise every icon's label takes the
    /// dialog's sort and the filter's change mark is cleared. A rearray starts only if the filter
    /// changed, the sort differs, or a request is pending. If none of these holds, only the labels
    /// are refreshed.
    /// </summary>
    public void Rearray() {
        if (IsRunningRearray == true) {
            return;
        }

        var sort   = sortFilter_.Sort as MenuYaorozuSort;
        var filter = sortFilter_.Filter as MenuYaorozuFilter;

        if (IsSetup) {
            sortHolder_.Holder.DataList.ForEach(holdData => {
                var control = holdData.AttachObject.GetComponent<MenuYaorozuTableInfoControl>();
                if (control != null) {
                    control.SetInfo(sort.CurrentSort);
                }
            });
        }

        if (filter.IsChange() || (sortType_ != sort.CurrentSort)) {
            NeedRearray();
        }
        filter.ClearChange();

        if (isNeedRearray_ == false) {
            return;
        }
        isNeedRearray_ = false;
        sortType_   = sort.CurrentSort;
        filterItems_ = filter;

        // Runs the coroutine through UniRx. The subscription is not kept.
        Observable.FromCoroutine(RearrayCoroutine).Subscribe();
    }
    
    /// <summary>
    /// Ignored while a selection exists. Rearray is registered as the dialog's execute callback
    /// before the dialog is toggled.
    /// </summary>
    private void SortButtonCallback() {
        if (SelectInfo != null) {
            return;
        }
        sortFilter_.RegisterExecuteFunc(Rearray);
        sortFilter_.SetActive(!sortFilter_.IsActive);
    }

    public void CloseSortFilterDialog() {
        if (sortFilter_.IsActive == false) {
            return;
        }
        sortFilter_.SetActive(false);
    }

    public ScrollRect GetScrollRect() {
        return scrollRect_;
    }
}
