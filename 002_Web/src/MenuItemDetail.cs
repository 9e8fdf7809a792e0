/*
 * Shows a material's icon, name and description, and for material items offers a sell button that
 * opens a count dialog. The count dialog is given this dialog's ApplyEvent, so a completed sale
 * fires apply here, which clears the selection and closes the detail. SetMaterialData has to run
 * for each item, because it also passes the item and its list plate on to the count dialog.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuItemDetail : MenuDialogBase {
  starling.CachedGameObject cachedObj_ = new starling.CachedGameObject("UI/Material/MaterialDetail");
  MenuGiftItem item_ = null;
  ItemListIconPlate iconPlate_ = null;
  MenuItemDisposalDialog dialog_ = null;

  GameObject disposalObj_ = null;
  GameObject priceObj_ = null;
  TextMeshProUGUI priceText_ = null;

  public MenuItemDetail(Transform parent) :
  base(parent) {
    Initialize(cachedObj_.I);
    RootObject.name = "MaterialDetail";
    Transform t = RootObject.transform;
    // The count dialog invokes this ApplyEvent after a successful sale, which then runs
    // AddApplyCallback below.
    dialog_ = new MenuItemDisposalDialog(parent, ApplyEvent);
    Transform matSpace_ = t.Find("ContentSpace/MaterialSpace");
    item_ = new MenuGiftItem(matSpace_.Find("MaterialPlate/IconSpace/PosIcon"));
    priceObj_ = matSpace_.Find("SellingPrice").gameObject;
    disposalObj_ = matSpace_.Find("BtnSell").gameObject;
    priceText_ = priceObj_.transform.Find("Plate/Body/ValGroup/Val").GetComponent<TextMeshProUGUI>();
    // The price and sell button stay hidden until SetMaterialData confirms the item is a material.
    priceObj_.SetActive(false);
    disposalObj_.SetActive(false);
    ExButton disposalBtn = disposalObj_.GetComponent<ExButton>();
    // The sell button calls the count dialog's Show directly, which does nothing if that dialog
    // has no material item set.
    disposalBtn.onClick.AddListener(dialog_.Show);
    ApplyEvent.AddListener(AddApplyCallback);
  }


  public void SetMaterialData(MenuGiftItem.ItemInfo info, ItemListIconPlate iconPlate) {
    item_.Setup(info);
    iconPlate_ = iconPlate;
    // The count dialog is set up before the type check. For a non-material item it clears its own
    // item, so a stale sell from the previous item cannot open.
    dialog_.Setup(item_, iconPlate_);
    Transform t = RootObject.transform;
    Transform txtSpace = t.Find("ContentSpace/MaterialSpace/MaterialPlate/TextSpace");
    TextMeshProUGUI txt = txtSpace.Find("Name/TextName").GetComponent<TextMeshProUGUI>();
    txt.text = item_.Data.Name;
    txt = txtSpace.Find("Description/TextDescription").GetComponent<TextMeshProUGUI>();
    txt.text = item_.Data.Description;
    // Only ItemType.Material shows the price and sell button; every other type hides both.
    bool isValid = (info.Type == ItemType.Material);
    priceObj_.SetActive(isValid);
    disposalObj_.SetActive(isValid);
    if (isValid == true) {
      MaterialItemData itemData =  item_.Data as MaterialItemData;
      priceText_.text = itemData.MasterData.sellPrice_.ToString();
    }
  }

  void AddApplyCallback() {
    ClearSelect();
    SetActive(false);
  }
}
