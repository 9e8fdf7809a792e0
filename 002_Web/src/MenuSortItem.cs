/*
 * Loads sort item data from path, adds a MenuSortToggle to layoutRoot, and creates one button per
 * item in the order MenuProperty.Ascending gives on no_. Each button is named after its sort type
 * and registered with the MenuSortToggle under that type. It is labelled with the item name and
 * placed in the given ToggleGroup.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/*********************************************************

	@class	ソートアイテム
	@note	

 *********************************************************/
public class MenuSortItem : MenuSortFilterItemBase<MenuSortItemData>
{
    //! トグル
    private MenuSortToggle toggle_;

    //! コンストラクタ
    public MenuSortItem(ToggleGroup toggleGrp, Transform layoutRoot, string path)
        : base(path)
    {
        var toggleData = layoutRoot.gameObject.AddComponent<MenuSortToggle>();

        toggleData.Initialize();

        toggle_ = toggleData;

        // ソート
        var list = ItemData.ItemList;
        Array.Sort(list, (a, b) => MenuProperty.Ascending(a.no_, b.no_));

        foreach (var item in list)
        {
            var sort = Setup(layoutRoot, item.sortType_.ToString());
            var data = new MenuDataToggle<MenuProperty.SortType>(
                item.sortType_,
                sort.GetComponent<Toggle>(),
                sort.GetComponent<Animator>()
            );

            toggleData.RegisterItem(item.sortType_, data);

            // Both the normal and the IsOn label get the name, so it shows in either state.
            var text = sort.transform.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
            text.text = item.name_;

            text = sort.transform.Find("IsOn/On/Text").GetComponent<TextMeshProUGUI>();
            text.text = item.name_;

            var toggle = sort.GetComponent<Toggle>();
            toggle.group = toggleGrp;
        }
    }

    //! トグルへのアクセス
    public MenuSortToggle Toggle { get { return toggle_; } }
}
