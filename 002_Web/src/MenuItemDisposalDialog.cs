/*
 * Lets the player choose how many of one material to sell, shows the total and sends the sale.
 * Setup accepts only material items. Show, which does nothing while open or with no item, resets
 * the count to one, takes the unit price from master data, fills in the texts and starts a
 * coroutine that animates in, waits while isShowing_ is set and animates out. The plus and minus
 * buttons move the count within one and the displayed stock. OK sends the request and, on
 * Complete, updates Zenny and stock, fires the caller's event, redraws the list plate and closes.
 * isWebOp_ blocks a second submit and cancel while a request runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuItemDisposalDialog {
  starling.CachedGameObject cachedObj_ = new starling.CachedGameObject("UI/Dialog/DisposalCountDialog");
  MenuAnimatorObject animObj_ = null;
  MenuGiftItem giftItem_ = null;

  Image iconImage_ = null;
  TMPro.TextMeshProUGUI countText_ = null;
  TMPro.TextMeshProUGUI priceText_ = null;

  /// <summary>
  /// This event belongs to the caller and is invoked once after each successful sale.
  /// </summary>
  readonly UnityEngine.Events.UnityEvent diposalEvent_ = null;
  readonly ExButton subBtn_ = null;
  readonly ExButton addBtn_ = null;

  ItemListIconPlate iconPlate_ = null;
  int disposalCount_ = 0;
  int disposalPrice_ = 0;
  bool isShowing_ = false;
  bool isWebOp_ = false;

  public MenuItemDisposalDialog(Transform parent, UnityEngine.Events.UnityEvent diposalEvent) {
    animObj_ = new MenuAnimatorObject(parent, cachedObj_.I, "DisposalCountDialog");
    diposalEvent_ = diposalEvent;
    disposalCount_ = 0;
    disposalPrice_ = 0;
    isShowing_ = false;
    isWebOp_ = false;
    giftItem_ = null;
    Transform t = animObj_.RootObject.transform;
    // The dialog starts at zero scale so nothing is visible before the first Show.
    t.localScale = Vector3.zero;
    Transform child = t.Find("ContentSpace/IconSpace/PosIcon/ItemIcon/Normal/IconMask/Icon");
    iconImage_ =child.GetComponent<Image>();
    Transform btnLayout = t.Find("Dialog/BtnHorizontalLayout");
    ExButton cancelBtn = btnLayout.Find("BtnLayout00/Btn").GetComponent<ExButton>();
    ExButton okBtn = btnLayout.Find("BtnLayout02/Btn").GetComponent<ExButton>();
    cancelBtn.onClick.AddListener(CancelCallback);
    okBtn.onClick.AddListener(DisposalCallback);
    Transform counterSpace = t.Find("ContentSpace/Counter");
    subBtn_ = counterSpace.Find("BtnMinus").GetComponent<ExButton>();
    addBtn_ = counterSpace.Find("BtnPlus").GetComponent<ExButton>();
    // Each repeat from a held button moves the count by one step, through the same clamping as
    // every other change.
    subBtn_.OnRepeat.AddListener(() => { SetDisposalCount(-1); });
    addBtn_.OnRepeat.AddListener(() => { SetDisposalCount(1); });
    countText_ = counterSpace.Find("Number/Text").GetComponent<TMPro.TextMeshProUGUI>();
    priceText_ = t.Find("ContentSpace/TotalAmount/Amount").GetComponent<TMPro.TextMeshProUGUI>();
    countText_.text = "0";
    priceText_.text = "0";
  }

  public void Setup(MenuGiftItem giftItem, ItemListIconPlate iconPlate) {
    // For a non-material item the stored item is cleared, so Show and SetDisposalCount return
    // early. The SetDisposalCount(0) call here also returns at once for that reason, and
    // iconPlate_ keeps its previous value.
    if (giftItem.Info.Type != ItemType.Material) {
      giftItem_ = null;
      disposalCount_ = 0;
      disposalPrice_ = 0;
      SetDisposalCount(0);
      return;
    }
    iconPlate_ = iconPlate;
    giftItem_ = giftItem;
  }

  public void Show() {
    if (isShowing_ == true) { return; }
    if (giftItem_ == null) { return; }
    MaterialItemData itemData = giftItem_.Data as MaterialItemData;
    disposalCount_ = 1;
    disposalPrice_ = itemData.MasterData.sellPrice_;
    iconImage_.sprite = itemData.Icon;
    Transform t = animObj_.RootObject.transform;
    // Moving the dialog to the last sibling draws it above the rest of the parent's children.
    t.SetAsLastSibling();
    TMPro.TextMeshProUGUI nameText = t.Find("ContentSpace/IconSpace/TextName").GetComponent<TMPro.TextMeshProUGUI>();
    nameText.text = itemData.Name;
    TMPro.TextMeshProUGUI descText = t.Find("ContentSpace/IconSpace/TxtItemInfo").GetComponent<TMPro.TextMeshProUGUI>();
    descText.text = itemData.Description;
    // Passing zero applies the clamp and refreshes the buttons and texts without changing the
    // count. For example, with a stock of 5 and a price of 30, it shows count 1 and total 30, and
    // the minus button is disabled.
    SetDisposalCount(0);
    isShowing_ = true;
    MenuCoroutineComponent cor = animObj_.RootObject.AddComponent<MenuCoroutineComponent>();
    cor.SetCoroutine(new MenuCoroutineFunc(ShowCoroutine));
  }

  IEnumerator ShowCoroutine() {
    animObj_.Animator.In();
    // The dialog stays shown until cancel or a completed sale clears isShowing_.
    yield return new WaitWhile(() => { return isShowing_; });
    animObj_.Animator.Out();
  }

  void DisposalCallback() {
    if (isWebOp_ == true) { return; }
    isWebOp_ = true;

    MenuCoroutineComponent cor = animObj_.RootObject.AddComponent<MenuCoroutineComponent>();
    cor.SetCoroutine(new MenuCoroutineFunc(DisposalCallbackCoroutine));
  }

  System.Collections.IEnumerator DisposalCallbackCoroutine() {
    isWebOp_ = true;
    int materialId = giftItem_.Info.Id;
    var webOp = new MenuWebUtility<Web.RequestMaterialSell, Web.ResponseMaterialSell>();
    var request = new Web.RequestMaterialSell {
      material_master_id = materialId,
      material_num = disposalCount_
    };
    yield return webOp.ExecuteCoroutine(request);

    // Only a Complete result changes local data and closes the dialog; any other result leaves it
    // open and just clears isWebOp_.
    if (webOp.Result == MenuWebUtility<Web.RequestMaterialSell, Web.ResponseMaterialSell>.ResultId.Complete) {
      // With a unit price of 30 and a count of 4, Zenny rises by 120 and the material stock
      // changes by -4.
      LoadUserData.Player.Zenny += (disposalPrice_ * disposalCount_);
      LoadUserData.User.MaterialList.AddItem(materialId, -disposalCount_);
      diposalEvent_.Invoke();
      // The list plate is redrawn with the stock read after the subtraction.
      iconPlate_.Redraw(LoadUserData.User.GetItemDisplayStockNum(ItemType.Material, materialId));
      isShowing_ = false;
    }
    isWebOp_ = false;
  }

  void CancelCallback() {
    // Cancel is ignored while a sell request is running, so the dialog cannot close mid-request.
    if (isWebOp_ == true) { return; }
    isShowing_ = false;
  }

  void SetDisposalCount(int addValue) {
    if (giftItem_ == null) { return; }
    int maxCount = LoadUserData.User.GetItemDisplayStockNum(ItemType.Material, giftItem_.Info.Id);
    // With a stock of 3 and a count of 3, pressing plus gives Clamp(4, 1, 3) = 3 and disables the
    // plus button, while pressing minus from 1 stays at 1.
    disposalCount_ = Mathf.Clamp(disposalCount_ + addValue, 1, maxCount);
    subBtn_.interactable = (disposalCount_ == 1) ? false : true;
    addBtn_.interactable = (disposalCount_ == maxCount) ? false : true;
    countText_.text = disposalCount_.ToString();
    priceText_.text = (disposalPrice_ * disposalCount_).ToString();
  }
}
