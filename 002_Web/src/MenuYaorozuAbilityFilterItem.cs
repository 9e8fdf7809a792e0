/*
 * Builds the ability filter buttons from fixed resource data and adds a MenuFilterToggleAbility to
 * layoutRoot. Each item, in MenuProperty.Ascending order on no_, gets a button named
 * "AbilityFilter" plus its number. That button is registered under no_ with the item's Ability
 * array as the toggle value.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/*********************************************************

	@class	妖怪アビリティフィルターアイテムクラス
	@note	

 *********************************************************/
public class MenuYaorozuAbilityFilterItem : MenuSortFilterItemBase<MenuAbilityFilterItemData>
{
    //! トグル
    private MenuFilterToggleAbility toggle_;

    //! コンストラクタ
    public MenuYaorozuAbilityFilterItem(Transform layoutRoot) : base("Menu/Scriptable/MenuAbilityFilterItemData")
    {
        var toggleData = layoutRoot.gameObject.AddComponent<MenuFilterToggleAbility>();

        toggleData.Initialize();

        toggle_ = toggleData;

        // ソート
        var list = ItemData.ItemList;
        Array.Sort(list, (a, b) => MenuProperty.Ascending(a.no_, b.no_));

        foreach (var item in list)
        {
            // For example, an item with no_ 4 gives a button object named "AbilityFilter4".
            var filter = Setup(layoutRoot, "AbilityFilter" + item.no_.ToString());
            var data = new MenuDataToggle<MenuAbilityFilterItemData.Ability[]>(
                item.data_,
                filter.GetComponent<Toggle>(),
                filter.GetComponent<Animator>()
            );

            toggleData.RegisterItem(item.no_, data);

            var text = filter.transform.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
            text.text = item.name_;

            text = filter.transform.Find("IsOn/On/Text").GetComponent<TextMeshProUGUI>();
            text.text = item.name_;

            var toggle = filter.GetComponent<Toggle>();
            // No toggle group, unlike the sort buttons, so several ability filters can be on at
            // once.
            toggle.group = null;
        }
    }

    //! トグルへのアクセス
    public MenuFilterToggleAbility Toggle { get { return toggle_; } }
}
