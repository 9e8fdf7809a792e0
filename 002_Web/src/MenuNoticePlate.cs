/*
 * Creates one clickable notice entry for the list from a prefab and fills it from a
 * MenuNoticeParameter. Setup sets the banner, title, date and category, resizes the entry's height
 * to fit the banner, and stores a callback that the button invokes with the notice. Width and
 * Height report the resulting size to the caller. The static SetRectDeltaByTextureSize is also
 * used by MenuNoticeDialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class MenuNoticePlate
{
  private GameObject object_;
  private MenuNoticeParameter info_;
  private UnityAction<MenuNoticeParameter> execute_;

  public MenuNoticePlate(Transform parent, GameObject origin, int id)
  {
    object_ = MenuInstantiateObject.Instantiate(parent, origin, "NoticePlate" + id.ToString());

    info_ = null;
    Width = 0.0f;
    Height = 0.0f;
    Button btn = object_.GetComponent<Button>();
    btn.onClick.AddListener(ButtonCallback);
  }

  public float Width { get; private set; }
  public float Height { get; private set; }

  public void Setup( MenuNoticeParameter info, UnityAction<MenuNoticeParameter> execute )
  {
    Transform root = object_.transform.Find("Normal/Plate");
    RectTransform objRect = object_.transform as RectTransform;

    // サムネイル設定▲
    info_ = info;
    RectTransform imageRect = root.Find("ImageBanner") as RectTransform;
    // The height starts as the prefab height minus the banner placeholder's height. For example,
    // 300 minus 200 gives 100. A banner scaled to 200 high brings it back to 300, and no banner
    // leaves 100.
    var sum_height = objRect.sizeDelta.y - imageRect.sizeDelta.y;

    Image image = imageRect.GetComponent<Image>();
        image.sprite = info_.BannerImage;
        imageRect.gameObject.SetActive(info_.BannerImage != null);
        if (imageRect.gameObject.activeSelf)
    {
      Vector2 size = MenuNoticePlate.SetRectDeltaByTextureSize(imageRect, image.sprite);

      sum_height += size.y;
    }

    // 各スプライト設定
    TextMeshProUGUI label;
    var rect = root.Find("TextTitle").GetComponent<TextMeshProUGUI>();
    rect.text = info_.Title;

    Transform layoutRoot = root.Find("HorizonLayout/UpdatetLayout");
    label = layoutRoot.Find("Years").GetComponent<TextMeshProUGUI>();
    label.text = info_.UpdateTime.Year.ToString();
    label = layoutRoot.Find("Month").GetComponent<TextMeshProUGUI>();
    label.text = info_.UpdateTime.Month.ToString();
    label = layoutRoot.Find("Days").GetComponent<TextMeshProUGUI>();
    label.text = info_.UpdateTime.Day.ToString();

    label = root.Find("HorizonLayout/InfoType/TextType").GetComponent<TextMeshProUGUI>();
    label.text = MixedTextMasterData.GetValue("MenuNoticeCategory" + info_.Category);

    execute_ = execute;

    // パラメータ操作
    objRect.sizeDelta = new Vector2(objRect.sizeDelta.x, sum_height);
    Width = objRect.sizeDelta.x;
    Height = objRect.sizeDelta.y;
  }

  private void ButtonCallback()
  {
    // execute_ is set only by Setup, so the button needs Setup to have run first.
    execute_.Invoke(info_);
  }

  public static Vector2 SetRectDeltaByTextureSize(RectTransform rt, Sprite img)
  {
    float posX = img.textureRect.width;
    float posY = img.textureRect.height;
    // Textures wider than 524 are scaled down with their aspect kept: 1048 by 400 becomes 524 by
    // 200. Narrower textures keep their own size.
    if (posX > 524)
    {
      posY *= (524 / posX);
      posX = 524;
    }

    return rt.sizeDelta = new Vector2(posX, posY);
  }
}
