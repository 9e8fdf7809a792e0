/*
 * Shows one notice in a detail dialog laid over a half-transparent, full-screen tap guard panel.
 * The constructor builds the dialog, its close button and two link slots once, and leaves
 * everything hidden. Setup fills the title, optional banner, body text, update date, category
 * label and links from a MenuNoticeParameter, then shows the dialog. Showing and hiding go through
 * SetActive, which also puts the scroll content back at its starting position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuNoticeDialog {

  private class Impl {
    public GameObject root_;
    public TextMeshProUGUI title_;
    public string url_;
  }

  protected GameObject object_;

  private MenuPanelObject panelObj_;
  private Transform layout_;
  private float defY_;
  private bool isActive_;

  private Button btnClose_;
  private Impl[] link_;

  private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject ("UI/Information/InformationDetail");
  private starling.CachedGameObject cacheLink_ = new starling.CachedGameObject ("UI/Information/Link");
  public MenuNoticeDialog(Transform parent, Transform viewPos)
  {
    panelObj_ = new MenuPanelObject(parent, "Tapguard", Vector3.zero, new Vector2(Screen.width,Screen.height), new Color(0.0f, 0.0f, 0.0f, 0.5f));

    // 表示オブジェクトを生成して作成と同時に削除の仕組みを追加
    object_ = MenuInstantiateObject.Instantiate(viewPos, cacheObj_.I, "InformationDetail");
    MenuDestroyBeholder beholder = parent.gameObject.AddComponent<MenuDestroyBeholder>();
    beholder.RegisterObject( object_ );
    Transform objTrans = object_.transform;

    // UI要素を取得
    btnClose_ = objTrans.Find("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnCancel").GetComponent<Button>();
    btnClose_.onClick.AddListener(delegate { this.SetActive(false); } );
    layout_ = objTrans.Find("ContentSpace/ScrollView/Viewport/Layout");
    // Records the layout's starting y so that SetActive can reset the scroll content to it on
    // every show or hide.
    defY_ = layout_.localPosition.y;
    // There are exactly two link slots. Setup hides any slot without a link and ignores links
    // after the second.
    link_ = new Impl[2];
    for( int i = 0; i < link_.Length; i++ )
    {
      // Copies the loop counter so each button's delegate keeps its own slot index. Capturing i
      // directly would give every delegate the final value 2.
      int index = i;
      Impl newImpl = new Impl();
      GameObject newObj = MenuInstantiateObject.Instantiate(layout_, cacheLink_.I, "Link" + index);
      newImpl.root_ = newObj;
      newImpl.title_ = newObj.transform.Find("TextLink").GetComponent<TextMeshProUGUI>();
      newImpl.url_ = string.Empty;
      var btn = newObj.transform.Find("BtnLink").GetComponent<Button>();
      btn.onClick.AddListener(delegate { this.OpenURL( index ); } );
      link_[i] = newImpl;
    }

    isActive_ = false;
    SetActive( isActive_ );
  }

  public void Setup( MenuNoticeParameter info )
  {
    Transform objTrans = object_.transform;
    TextMeshProUGUI label;
    var rect = objTrans.Find("Dialog/HeaderSpace/TitleName/TextTitle").GetComponent<TextMeshProUGUI>();
    rect.text = info.Title;

    Image image = layout_.Find("ImageBanner").GetComponent<Image>();
    TextMeshProUGUI text = layout_.Find("ContentText").GetComponent<TextMeshProUGUI>();
    image.gameObject.SetActive( info.BannerImage != null );
    image.sprite = info.BannerImage;
    // When a banner is present, its RectTransform is sized to the texture, capped at 524 wide. The
    // LayoutElement gets the same preferred size so the layout reserves that space.
    if (image.gameObject.activeSelf)
    {
        Vector2 size = MenuNoticePlate.SetRectDeltaByTextureSize((image.transform as RectTransform), image.sprite);
        LayoutElement layout = image.GetComponent<LayoutElement>();
        layout.preferredWidth = size.x;
        layout.preferredHeight = size.y;
    }
    text.text = info.Contents;

    Transform updateRoot = objTrans.Find("UpdatetInfo");
                    label = updateRoot.Find("Years").GetComponent<TextMeshProUGUI>();
    // Date parts are written without padding, so 5 March shows Month "3" and Days "5".
    label.text = info.UpdateTime.Year.ToString();
                    label = updateRoot.Find("Month").GetComponent<TextMeshProUGUI>();
    label.text = info.UpdateTime.Month.ToString();
                    label = updateRoot.Find("Days").GetComponent<TextMeshProUGUI>();
    label.text = info.UpdateTime.Day.ToString();

    label = objTrans.Find("InformationIcon/Text").GetComponent<TextMeshProUGUI>();
    label.text = MixedTextMasterData.GetValue("MenuNoticeCategory" + info.Category);
    if (image.sprite)
    {
        // The body text box is 550 high minus the sprite's rect height, so a sprite 150 high
        // leaves 400. This reads the sprite's own rect, not the size computed above.
        text.rectTransform.sizeDelta = new Vector2(text.rectTransform.rect.width, 550 - image.sprite.rect.height);
    }
    else
    {
        text.rectTransform.sizeDelta = new Vector2(text.rectTransform.rect.width, 550);
    }
    text.alignment = TextAlignmentOptions.Midline;
    
    // リンク先登録
    for (int i = 0; i < link_.Length; i++) {
      if (i < info.LinkList.Count)
      {
        var link = info.LinkList[i];
        link_[i].root_.SetActive(true);
        link_[i].title_.text = link.Title;
        link_[i].url_ = link.URL;
      }
      else
      { 
        link_[i].root_.SetActive(false);
      }
    }

    SetActive( true );
  }

  public void SetActive(bool isActive)
  {
    isActive_ = isActive;
    layout_.localPosition = new Vector3(layout_.localPosition.x, defY_, layout_.localPosition.z);
    object_.SetActive( isActive );
    panelObj_.Object.SetActive(isActive);
  }
  private void OpenURL(int index)
  {
    Impl impl = link_[index];
    // A hidden slot does nothing, so a URL left from an earlier notice is not opened.
    if(impl.root_.activeSelf == false) {return;  }
    MenuOpenURL.OpenArgumentUrl(impl.url_);
  }
}
