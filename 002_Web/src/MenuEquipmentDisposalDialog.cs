/*
 * Shows a confirmation dialog for selling one piece of equipment and sends the sale to the server.
 * The constructor builds the prefab, finds the text fields, creates the equipment icon and the
 * rarity highlight, and hooks the apply and cancel events. Setup must run before apply, because it
 * stores the equipment that the sell coroutine reads, and it fills in the icon, name, price,
 * highlight and alert text. On apply, a coroutine sends a sell request for that unique id. Unless
 * the result is Error, it then adds the price to the player's Zenny, removes the item from both
 * the resident equipment table and the user equipment list, closes the dialog and opens the
 * completion dialog.
 */
using UnityEngine;

public class MenuEquipmentDisposalDialog :
MenuDialogBase {
  starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Equipment/SaleConfirmation");
  starling.CachedGameObject cacheLight_ = new starling.CachedGameObject("UI/_Common/Icon/IconHighlight");
  MenuInstantiateObject iconObj_ = null;
  MenuAnimatorObject light_ = null;
  TMPro.TextMeshProUGUI nameText_ = null;
  TMPro.TextMeshProUGUI priceText_ = null;
  TMPro.TextMeshProUGUI contentsText_ = null;
  MenuWebUtility<Web.RequestEquipmentSell, Web.ResponseEquipmentSell> webOp_ = null;
  MenuEquipmentData equipmentData_ = null;
  bool isDoCoroutine_ = false;

  public MenuEquipmentDisposalDialog(Transform parent) :
  base(parent) {
    Initialize(cacheObj_.I);
    RootObject.name = "SaleConfirmation";
    Transform t = RootObject.transform;
    Transform child = t.Find("ContentSpace");
    contentsText_ = child.Find("Text").GetComponent<TMPro.TextMeshProUGUI>();
    nameText_ = child.Find("EquipNameName").GetComponent<TMPro.TextMeshProUGUI>();
    priceText_ = child.Find("SellingPrice/ValGroup/Val").GetComponent<TMPro.TextMeshProUGUI>();
    TMPro.TextMeshProUGUI title_ = t.Find("Dialog/HeaderSpace/TitleName/TextTitle").GetComponent<TMPro.TextMeshProUGUI>();
    title_.text = MixedTextMasterData.GetValue("MenuEquipmentDisposalConfirmTitle");
    RectTransform rtf = child.Find("PosEquipIcon") as RectTransform;
    // The equipment icon is instantiated at the full sizeDelta of the PosEquipIcon slot, and the
    // highlight is placed in the same slot.
    iconObj_ = new MenuInstantiateObject(rtf, EquipmentIconUtility.IconPrefab, "EquipIcon", rtf.sizeDelta);
    light_ = new MenuAnimatorObject(rtf, cacheLight_.I, "HighLight");
    webOp_ = new MenuWebUtility<Web.RequestEquipmentSell, Web.ResponseEquipmentSell>();
    equipmentData_ = null;
    isDoCoroutine_ = false;
    ApplyEvent.AddListener(AddApplyEvent);
    CancelEvent.AddListener(AddCancelEvent);
  }

  public void Setup(MenuEquipmentData equipmentData) {
    equipmentData_ = equipmentData;
    Transform icon = iconObj_.GetObject().transform;
    EquipmentIconUtility.SetInteractableWithoutDisabled(icon, false);
    EquipmentIconUtility.SetEquipmentReinforce(icon, equipmentData_.Data.ReinforceLevel);
    // The icon image is filled by a coroutine on a component added to the icon object, so Setup
    // returns before the image is set.
    MenuCoroutineComponent cor = iconObj_.GetObject().AddComponent<MenuCoroutineComponent>();
    cor.SetCoroutine(new MenuCoroutineFunc<Transform, MenuEquipmentData>(MenuIconSetUtility.SetIconSync, icon, equipmentData));
    bool isUseHighLight = false;
    MenuInOutAnimator anim = light_.Animator;
    // N and R play the highlight out, while SR and UR play it in and switch to the rarity alert
    // text. A rarity not listed here leaves the highlight as it was and uses the normal alert.
    switch (equipmentData.Data.Rarity) {
      case RarityValue.Type.N:
          anim.Out();
          break;
      case RarityValue.Type.R:
          anim.Out();
          break;
      case RarityValue.Type.SR:
          anim.In();
          isUseHighLight = true;
          break;
      case RarityValue.Type.UR:
          anim.In();
          isUseHighLight = true;
          break;
    }
    contentsText_.text = (isUseHighLight == true) ?
        MixedTextMasterData.GetValue("MenuEquipmentDisposalRarityAlert") :
        MixedTextMasterData.GetValue("MenuEquipmentDisposalAlert");
    nameText_.text = equipmentData.Data.Name;
    priceText_.text = equipmentData.Data.Price.ToString();
  }

  /// <summary>
  /// isDoCoroutine_ blocks repeated taps so that only one sell request starts. It is cleared when
  /// the request finishes, so later applies on this instance work again.
  /// </summary>
  void AddApplyEvent() {
    if (isDoCoroutine_ == true) {
      return;
    }
    isDoCoroutine_ = true;
    MenuCoroutineComponent cor = RootObject.AddComponent<MenuCoroutineComponent>();
    cor.SetCoroutine(new MenuCoroutineFunc(DisposalCoroutine));
  }

  void AddCancelEvent() {
    AudioManager.PlaySe(Se.SCancel);
    SetActive(false);
  }

  System.Collections.IEnumerator DisposalCoroutine() {
    int uniqueId = equipmentData_.Data.UniqueId;
    var request = new Web.RequestEquipmentSell {
      equipment_ids = new int[] { uniqueId },
    };
    yield return webOp_.ExecuteCoroutine(request);
    // On Error the guard flag is cleared and the dialog stays open, so the player can tap apply
    // again, and no local data has been changed.
    if (webOp_.Result == MenuWebUtility<Web.RequestEquipmentSell, Web.ResponseEquipmentSell>.ResultId.Error) {
      isDoCoroutine_ = false;
      yield break;
    }

    // Zenny is increased locally by the price shown in Setup, not by a value read from the
    // response.
    LoadUserData.Player.Zenny += equipmentData_.Data.Price;

    MenuEquipmentSortHolder table = MenuResidentData.EquipmentTable;
    // The entry is matched by the unique id captured before the request, and that same id is
    // passed to the user equipment list on the next lines.
    MenuEquipmentInfo findData = table.Holder.DataList.Find((holdData) => { return (holdData.EquipmentData.Data.UniqueId == uniqueId); });
    table.Holder.DataList.Remove(findData);
    LoadUserData.User.EquipmentList.RemoveItem(equipmentData_.Data.UniqueId);
    // The flag is cleared before the dialog hides, so a later Setup and apply on this instance can
    // send a new request.
    isDoCoroutine_ = false;
    SetActive(false);
    MenuCommonDialog.ShowCompleteDisposal(
        MixedTextMasterData.GetValue("MenuEquipmentDisposalConfirmTitle"));
  }
}
