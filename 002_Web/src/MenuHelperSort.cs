/*
 * Shows a scrolling list of sort toggles that MenuSortItem builds into one ToggleGroup, so at most
 * one is on. Clicking a toggle only records a pending choice in selectSortType_. ExecuteAction
 * commits it to sortType_, read through CurrentSort, and passes it to the save callback. Setup
 * resets both the committed and pending values, so an uncommitted choice is discarded.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/*********************************************************

	@class	助っ人ソートクラス
	@note	

 *********************************************************/
public class MenuHelperSort : IMenuSort
{
    //! オブジェクト
    private Transform object_;

    //! レイアウト
    private Transform layout_;

    //! セーブデータ保存用
    private System.Action<MenuProperty.SortType> setSaveData_;

    //! 現在のソート
    private MenuProperty.SortType sortType_;

    //! 選択中のソート
    private MenuProperty.SortType selectSortType_;

    //! トグルグループ
    private ToggleGroup toggleGrp_;

    //! アイテム
    private MenuSortItem sortItem_;

    //! トグル一覧
    private List<MenuToggle> all_;

    //! コンストラクタ
    public MenuHelperSort(Transform root, MenuProperty.SortType type, System.Action<MenuProperty.SortType> setSaveData)
    {
        var prefab = ResourceLoader.Load<GameObject>("UI/_Common/SortFilter/ScrollSort");
        var obj = MenuInstantiateObject.Instantiate(root, prefab, "ScrollSort");
        object_ = obj.transform;

        layout_ = object_.Find("Scroll View/Viewport/Layout");
        layout_.localPosition = new Vector3(0f, 0f, 0f);

        toggleGrp_ = layout_.gameObject.AddComponent<ToggleGroup>();

        sortItem_ = new MenuSortItem(toggleGrp_, layout_, "Menu/Scriptable/MenuHelperSortItemData");

        all_ = new List<MenuToggle>();
        var toggle = sortItem_.Toggle;

        foreach (var keyType in toggle.Types)
        {
            var data = toggle.Get(keyType);

            // Each loop pass captures its own keyType, so every listener reports the sort type of
            // the toggle it belongs to.
            data.Toggle.onValueChanged.AddListener((bool value) =>
            {
                ButttonCallback(keyType, value);
            });

            all_.Add(data);
        }

        setSaveData_ = setSaveData;

        Setup(type);
    }

    //! ソート設定へのアクセス
    public MenuProperty.SortType CurrentSort { get { return sortType_; } }

    //! 設定
    public void Setup(MenuProperty.SortType type)
    {
        // All toggles are cleared first, so the chosen one ends up the only toggle set on.
        toggleGrp_.SetAllTogglesOff();

        sortType_ = selectSortType_ = type;
        MenuToggle toggle = sortItem_.Toggle.Get(CurrentSort);
        toggle.IsOn = true;
    }

    //! アクティブ設定
    public void SetActive(bool isActive)
    {
        object_.gameObject.SetActive(isActive);

        if (isActive)
        {
            foreach (var value in all_)
            {
                // Each toggle's event is re-fired with its current state while the sound flag is
                // off, replaying that state silently; the flag is restored right after.
                value.ToggleEvent.IsCallSe = false;
                value.InvokeToggleEvent(value.IsOn);
                value.ToggleEvent.IsCallSe = true;
            }
        }
    }

    //! ポジションリセット
    public void ResetPosition()
    {
    }

    //! 選択したソート条件設定
    public void ButttonCallback(MenuProperty.SortType type, bool isTrue)
    {
        // A group switch fires false on the toggle being left and true on the new one; only the
        // true call updates the pending choice.
        if (!isTrue)
        {
            return;
        }

        selectSortType_ = type;
    }

    //! ソート決定時のアクション
    public void ExecuteAction()
    {
        sortType_ = selectSortType_;

        if (setSaveData_ != null)
        {
            setSaveData_(CurrentSort);
        }
    }
}
