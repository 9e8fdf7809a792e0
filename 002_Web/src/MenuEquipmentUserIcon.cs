/*
 * Shows the character icon of the user who holds a piece of equipment inside a frame prefab, and
 * reacts to a long press on it. The constructor nests a character icon in the frame's PosCharaIcon
 * slot, adds an Impl graphic that carries the long-press button, and starts hidden. Setup looks up
 * the holder by the equipment's UserMasterId. It keeps the frame hidden when no holder is found;
 * otherwise it shows the frame and fills the icon through a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuEquipmentUserIcon {
  /// <summary>
  /// As a Graphic, Impl gives the icon slot something that pointer events can hit, and its ExButton
  /// routes a long press to the caller's action.
  /// </summary>
  class Impl : UnityEngine.UI.Graphic {
    ExButton button_ = null;

    public void Initialize(UnityEngine.Events.UnityAction action) {
      button_ = gameObject.AddComponent<ExButton>();
      // The button plays no sound and only its long-press event is wired, so a plain tap does
      // nothing here.
      button_.SetButtonSE(ExButton.SEType.None);
      button_.OnLongPress.AddListener(action);
    }
  }
  starling.CachedGameObject cacheObj_ =
      new starling.CachedGameObject("UI/Equipment/Parts/EquipYaorozu");

  GameObject rootObject_ = null;
  MenuInstantiateObject equipObj_ = null;
  MenuInstantiateObject userObj_ = null;
  Impl impl_ = null;

  public MenuEquipmentUserIcon(Transform parent, UnityEngine.Events.UnityAction longPressAction) {
    RectTransform prtf = parent as RectTransform;
    equipObj_ = new MenuInstantiateObject(prtf, cacheObj_.I, "EquipYaorozu", prtf.sizeDelta);
    prtf = equipObj_.GetObject().transform.Find("PosCharaIcon") as RectTransform;
    userObj_ = new MenuInstantiateObject(prtf, CharaIconUtility.IconPrefab, "CharaIcon", prtf.sizeDelta);
    CharaIconUtility.SetInteractableWithoutDisabled(userObj_.GetObject().transform, false);
    impl_ = prtf.gameObject.AddComponent<Impl>();
    impl_.Initialize(longPressAction);
    rootObject_ = equipObj_.RootObject;
    // The frame stays hidden until Setup finds a holder for the equipment.
    rootObject_.SetActive(false);
  }

  public void Setup(EquipmentData data) {
    MenuCharacterData yaroData = LoadUserData.User.YaorozuList.GetItemOrDefault(data.UserMasterId);
    if (yaroData == null) {
      rootObject_.SetActive(false);
      return;
    }
    rootObject_.SetActive(true);
    MenuCoroutineComponent cor = userObj_.GetObject().AddComponent<MenuCoroutineComponent>();
    cor.SetCoroutine(new MenuCoroutineFunc<Transform, YaorozuData>(MenuIconSetUtility.SetIconSync, userObj_.GetObject().transform, yaroData.Data));
  }
}
