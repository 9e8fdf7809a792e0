/*
 * Builds one material cell: Setup creates a gift item under the parent, overlays its stock count
 * and returns that cell's button. The count shown is capped at 9999. The button is read from the
 * parent's first child, and null is returned when that child has no
 * MenuInstantiateObjectComponent.
 */
using UnityEngine;

public class MenuItemTableInfo {
  Transform parent_ = null;
  MenuGiftItem item_ = null;
  starling.CachedGameObject cacheObj_ =
      new starling.CachedGameObject("UI/ListBox/Mark/Item");
  public MenuItemTableInfo(Transform parent) {
    parent_ = parent;
    item_ = null;
  }

  public MenuGiftItem Item { get { return item_; } }

  public ExButton Setup(MenuGiftItem.ItemInfo info) {
    item_ = new MenuGiftItem(parent_);
    item_.SetInteractable(true);
    item_.Setup(info);
    // A stock of 12345 is shown as 9999, while smaller counts are shown unchanged.
    int clampNum = Mathf.Min(info.Num, 9999);
    RectTransform rtf = parent_ as RectTransform;
    var itemObj = new MenuInstantiateObject(rtf, cacheObj_.I,
        "Item", rtf.sizeDelta);
    var numText = itemObj.GetObject().transform.Find("Number").
        GetComponent<TMPro.TextMeshProUGUI>();
    numText.text = clampNum.ToString();
    ExButton button = null;
    // The button comes from the object held by the first child's MenuInstantiateObjectComponent,
    // and button stays null when that component is absent.
    var equip = parent_.GetChild(0).GetComponent<MenuInstantiateObjectComponent>();
    if (equip != null) {
      button = equip.GetObject().GetComponent<ExButton>();
    }
    return button;
  }
}
