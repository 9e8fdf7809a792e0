/*
 * Builds equipment plates for each category in a grid scroll list and caches them.
 * SetActiveItemCoroutine refreshes the tab toggles, filters the category through activeItem_,
 * reports the sort and filter strings, and resizes the scroll content. It then either creates
 * plates one per frame into temporaryBuf_ and stores them in dict_, or reuses the cached plates by
 * reordering and reactivating them. temporaryBuf_ is the state shared with MakeEquipmentPlate, and
 * setting it to null stops plate creation early. UpdateEquipmentPlate prunes active items and
 * plates whose unique ids are gone from a new list, and RemoveAll and DestroyTempporaryPlate tear
 * plates down.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuEquipmentTableTabControl
{
    private readonly Transform parent_ = null;
    private readonly GridLayoutGroup layoutGrp_ = null;
    private readonly Scrollbar scrollBar_ = null;
    private MenuEquipmentTableTab tab_ = null;
    private Dictionary<EquipmentCategory, List<MenuEquipmentUnitPlate>> dict_ = null;
    /// <summary>
    /// Holds the plates being built for a category not yet in dict_. It is null whenever no build
    /// is running.
    /// </summary>
    private List<MenuEquipmentUnitPlate> temporaryBuf_ = null;

    //////////////////////////////////////////////////////////////
    //  実行中のデータの保持
    //////////////////////////////////////////////////////////////
    private MenuEquipmentTableActiveItem activeItem_ = null;  // 表示中のアイテム

    /// <summary>
    /// plateAction_ is handed to each plate when the plate is created, so registering a callback
    /// later does not affect plates that already exist.
    /// </summary>
    private System.Action<MenuEquipmentData> plateAction_ = null;
    private System.Action<string, string> sortFilterAction_ = null;
    private bool isSetting_ = false;
    public MenuEquipmentTableTabControl(Transform parent)
    {
        parent_ = parent;
        // These child paths must exist under parent. Otherwise Find returns null and GetComponent
        // throws.
        layoutGrp_ = parent_.Find("List/Scroll View/Viewport/ListLayout").GetComponent<GridLayoutGroup>();
        scrollBar_ = parent_.Find("List/Scroll View/Scrollbar").GetComponent<Scrollbar>();
        tab_ = new MenuEquipmentTableTab(parent_.Find("Tab"));

        dict_ = new Dictionary<EquipmentCategory, List<MenuEquipmentUnitPlate>>();
        activeItem_ = new MenuEquipmentTableActiveItem();
        temporaryBuf_ = null;
        plateAction_ = null;
        sortFilterAction_ = null;
        isSetting_ = false;
    }

    public MenuEquipmentTableTab Tab
    {
        get { return tab_; }
    }

    public IEnumerator SetActiveItemCoroutine(EquipmentCategory categoryId, List<MenuEquipmentInfo> categoryItem, MenuProperty.SortType sortType = default(MenuProperty.SortType), MenuEquipmentFilter filter = null, bool isCheckWait = false)
    {
        isSetting_ = true;

        // タブ移動中はトグルの演出を切る
        foreach (var toggle in tab_.ToggleDict.Values)
        {
            // The sound effect is off only around the invoke, so replaying the current toggle
            // state makes no sound.
            toggle.ToggleEvent.IsCallSe = false;    // SE も消す(移動中にしか起動できない為)
            toggle.InvokeToggleEvent(toggle.IsOn);
            toggle.ToggleEvent.IsCallSe = true;
        }

        // タブ移動中に表示されるプレートを同カテゴリの物に変えている時があるので、ここで再度カテゴリを確定させる
        tab_.ProcSameMoveAnimate();

        // フィルターをかけたアイテムを作る
        activeItem_.ProcFilter(categoryItem, filter);

        // ソート、フィルターをかけた旨を通知
        if (sortFilterAction_ != null)
        {
            sortFilterAction_.Invoke(
                MenuProperty.SortType2String(sortType),
                MenuProperty.FilteringString(activeItem_.IsFiltering)
            );
        }

        // スクロール幅の修正
        SetScrollHeight(activeItem_.Count);

        // プレートの登録を確認
        temporaryBuf_ = null;
        // On a miss, TryGetValue sets temporaryBuf_ to null, and the next line replaces it with a
        // fresh list.
        if (!dict_.TryGetValue(categoryId, out temporaryBuf_))
        {
            temporaryBuf_ = new List<MenuEquipmentUnitPlate>();

            // アクティブ外アイテムのみを取得
            var deactiveItem = categoryItem.Where(data =>
            {
                // Where is lazy, so this filter runs in ToList below, after the active plates are
                // built. Items whose UniqueId matches an active entry are left out.
                return !activeItem_.Data.Exists(info => { return info.EquipmentData.Data.UniqueId == data.EquipmentData.Data.UniqueId; });
            });

            // アクティブ内アイテムからプレートを作成
            yield return MakeEquipmentPlate(activeItem_.Data, categoryId, true);

            // アクティブ外アイテムからプレートを作成
            yield return MakeEquipmentPlate(deactiveItem.ToList(), categoryId, false);

            // 登録
            if (temporaryBuf_ != null) { dict_[categoryId] = temporaryBuf_; }

            // 一時保存データを消しておく
            temporaryBuf_ = null;
        }
        else
        {
            // すでにカテゴリが登録されていたら位置の入れ替えのみ
            activeItem_.Data.ForEach(info => {
                // Moving each active plate to the end, in list order, makes the displayed order
                // follow activeItem_.Data. This relies on AttachObject set during the earlier
                // build.
                info.AttachObject.transform.SetAsLastSibling();
            });

            // 表示するデータを変更する
            activeItem_.SetActive(true);
        }

        isSetting_ = false;
    }

    /// <summary>
    /// プレートを作るコルーチン
    /// </summary>
    /// <param name="equipmentList"></param>
    /// <param name="categoryId"></param>
    /// <param name="isActive"></param>
    /// <returns></returns>
    IEnumerator MakeEquipmentPlate(List<MenuEquipmentInfo> equipmentList, EquipmentCategory categoryId, bool isActive)
    {
        foreach (var equipmentInfo in equipmentList)
        {
            // もし変にカテゴリが変わってしまったら破棄
            if (temporaryBuf_ == null) { break; }

            // プレートを作る
            var plate = new MenuEquipmentUnitPlate(layoutGrp_.transform);
            plate.SetEquipmentData(equipmentInfo.EquipmentData);
            plate.SetButtonAction(plateAction_);
            plate.SetActive(isActive);

            equipmentInfo.SetAttachObject(plate.Root.gameObject);

            // プレートを登録
            temporaryBuf_.Add(plate);

            // Creating one plate per frame spreads the creation cost over several frames.
            yield return null;
        }
    }


    public bool IsRegisterCategory(EquipmentCategory categoryId)
    {
        List<MenuEquipmentUnitPlate> plates = null;
        // This looks up the tab's current CategoryId in dict_.
        return dict_.TryGetValue(tab_.CategoryId, out plates);
    }

    private void SetScrollHeight(int count)
    {
        // This is a ceiling division for the row count, e.g. count 7 with constraintCount 3 gives
        // 7/3 = 2, plus 1 for the remainder, so 3 rows. A count of 0 gives 0 rows.
        int a = count % layoutGrp_.constraintCount != 0 ? 1 : 0;
        int height = count / layoutGrp_.constraintCount + a;
        // For example, cellSize.y 100 and spacing.y 10 with 3 rows give 330. The next line adds
        // one more spacing plus padding.top.
        float rectHeight = (layoutGrp_.cellSize.y + layoutGrp_.spacing.y) * height;

        RectTransform rect = layoutGrp_.transform as RectTransform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, rectHeight + layoutGrp_.spacing.y + layoutGrp_.padding.top);
        scrollBar_.value = 1.0f;
    }


    public void RegisterPlateButtonCallback(System.Action<MenuEquipmentData> action)
    {
        plateAction_ = action;
    }

    public void RegisterSortFilterCallback(System.Action<string, string> action)
    {
        sortFilterAction_ = action;
    }

    public void UpdateEquipmentPlate(List<MenuEquipmentInfo> dataList)
    {
        // The position is saved because SetScrollHeight resets the scrollbar value to 1.
        float currentPos = scrollBar_.value;    // 現在のスクロール位置を記憶

        // Active items whose UniqueId no longer appears in dataList are dropped.
        activeItem_.Data.RemoveAll(item =>
        {
            return !dataList.Exists(data =>
            {
                return data.EquipmentData.Data.UniqueId == item.EquipmentData.Data.UniqueId;
            });
        });

        // 追加もしくは変更されたデータが存在するかを判別
        foreach (var list in dict_.Values)
        {
            // Plates missing from dataList are destroyed and removed from every cached category,
            // and the surviving plates refresh from their own data. New entries in dataList get no
            // plates here.
            list.RemoveAll(v => { return IsPlateRemove(v, dataList); });                // プレートの有無を判別
            list.ForEach(plate => { plate.SetEquipmentData(); });   // 最新データを登録
        }

        SetScrollHeight(activeItem_.Count);    // 高さ調整
        scrollBar_.value = currentPos;         // スクロール位置を戻す
    }

    /// <summary>
    /// プレートの表示関連の処理
    /// </summary>
    /// <param name="plate"></param>
    /// <param name="dataList"></param>
    /// <returns></returns>
    private bool IsPlateRemove(MenuEquipmentUnitPlate plate, List<MenuEquipmentInfo> dataList)
    {
        // プレートIDの一致するデータが存在するかを確認
        bool isFind = dataList.Exists(data => { return data.EquipmentData.Data.UniqueId == plate.EquipmentData.Data.UniqueId; });

        // 表示・非表示
        if (!isFind)
        {
            // The plate's object is destroyed before it is removed from the list, so no orphaned
            // plate stays in the layout.
            plate.DestroyObject();
            return true;
        }
        return false;
    }


    public void RemoveAll()
    {
        // Only the list is cleared here. The plates themselves are destroyed through dict_ below.
        activeItem_.Data.Clear();
        // 削除
        foreach (var list in dict_.Values)
        {
            list.ForEach(v => { v.DestroyObject(); });
            list.Clear();
        }

        dict_.Clear();
    }

    public void DestroyTempporaryPlate()
    {
        // Destroys the plates of an interrupted build. Nulling the buffer also makes a running
        // MakeEquipmentPlate stop at its next item and keeps the partial list out of dict_.
        if (temporaryBuf_ != null)
        {
            temporaryBuf_.ForEach(item => item.DestroyObject());
            temporaryBuf_ = null;
        }
    }

}
