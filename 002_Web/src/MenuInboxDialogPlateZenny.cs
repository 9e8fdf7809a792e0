/*
 * Builds the inbox dialog plate for a zenny entry. Setup reads the height from the cached prefab's
 * RectTransform, clones that prefab under the parent with the index in its name, and writes the
 * item's Num into the clone's ZennyVal text.
 */
using starling;
using UnityEngine;

//! ダイアログ：プレート  
// NOTE : 参照する資源が巨大すぎるので独立して作る
public class MenuInboxDialogPlateZenny : MenuInboxDialogPlate
{
  private CachedGameObject cacheObj_ = new CachedGameObject("UI/Inbox/Zenny");


  //--------------------------------------------------------------------------------------------//
  public MenuInboxDialogPlateZenny(Transform parent, MenuGiftItem.ItemInfo itemInfo)
    : base(parent, itemInfo)
  {

  }

  //--------------------------------------------------------------------------------------------//
  protected sealed override void Setup(int index)
  {
    // The height comes from the prefab rather than the new copy, so it is known before the copy is
    // made.
    RectTransform objetRT = cacheObj_.I.transform as RectTransform;

    // 高さを設定する
    height_ = objetRT.rect.height;

    // 生成する
    object_ = MenuInstantiateObject.Instantiate(parent_, cacheObj_.I, "Zenny" + index);

    // 値設定
    var valueText = object_.transform.Find("ZennyVal").GetComponent<TMPro.TextMeshProUGUI>();
    valueText.text = itemInfo_.Num.ToString();
  }
}
