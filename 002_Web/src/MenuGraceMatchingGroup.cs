/*
 * Base for one grace's row in the grace list: its title, its member characters' icons and a stamp
 * that marks or triggers matching. CreateObject must run before Setup, because Setup searches
 * object_. Setup fills the texts, wires the button and starts SetupCoroutine on the row object.
 * That coroutine sets the stamp to Ready when the owned characters qualify and loads the icons
 * asynchronously. Clicking the row either opens the unit dialog or starts the stamp.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class MenuGraceMatchingGroup
{
  private Transform parent_;
  private GameObject object_;
  /// <summary>
  /// One entry per unit slot of the row; slots beyond the grace's member count stay hidden.
  /// </summary>
  private Impl[] impls_;
  private MenuGraceMatchingStampAction stampAct_;
  private GraceMatchingData matchingData_;
  private readonly List<YaorozuData> yaorozuList_;
  private bool isSetup_;
  private float height_;

  public MenuGraceMatchingGroup(Transform parent, GraceMatchingData data, List<YaorozuData> yaorozuList)
  {
    parent_ = parent;
    yaorozuList_ = yaorozuList;
    matchingData_ = data;
  }

  public float Height { get { return height_; } }
  public GraceMatchingData MatchingData { get { return matchingData_; } }

  public GameObject RootObject { get { return object_; } }

  protected void CreateObject(GameObject origin, string name)
  {
    // グレイスのグループ表示としてのゲームオブジェクトの生成
    object_ = MenuInstantiateObject.Instantiate(parent_, origin, name);
    RectTransform rt = origin.transform as RectTransform;
    // Height comes from the template's size rather than the new instance, and the layout sums it
    // to size the list.
    height_ = rt.sizeDelta.y;
  }

  protected void Setup(Transform[] units, TextMeshProUGUI numText)
  {
    // グレイスのメッセージに必要なデータの生成
    Transform charaSpace = object_.transform.Find("CharaSpace");
    impls_ = new Impl[units.Length];
    for (int ite = 0; ite < units.Length; ++ite)
    {
      impls_[ite] = new Impl(units[ite]);
      // Icons start fully transparent, so slots show nothing until their sprite arrives.
      impls_[ite].image_.color = Color.clear;
    }

    // グレイスのメッセージに必要なテキストの描画
    Transform titleSpace = charaSpace.Find("Title");
    TextMeshProUGUI titleTxt = titleSpace.Find("TitleSpace/Text").GetComponent<TextMeshProUGUI>();
    TextMeshProUGUI effectTxt = titleSpace.Find("Navi/Text").GetComponent<TextMeshProUGUI>();
    titleTxt.text = matchingData_.MasterData.name_;
    effectTxt.text = matchingData_.MasterData.effectiveName_;

    // ボタンへのコールバック処理の追加
    ExButton exButton = charaSpace.GetComponent<ExButton>();
    exButton.onClick.AddListener(ButtonClickCallback);
    exButton.enabled = false;

    // 印鑑の表示設定
    stampAct_ = new MenuGraceMatchingStampAction(charaSpace, matchingData_.MasterData.id_, numText, exButton);
    // An already matched grace shows the issued stamp immediately, before the coroutine runs.
    if (matchingData_.IsMatching)
    {
      stampAct_.SetState(MenuGraceMatchingStampAction.State.Issued);
    }

    isSetup_ = false;
    MenuCoroutineComponent coroutine = object_.AddComponent<MenuCoroutineComponent>();
    coroutine.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));
  }

  IEnumerator SetupCoroutine()
  {
    bool isMatching = GraceMatchingBundle.IsMatchingData(matchingData_.MasterData, yaorozuList_);
    // Ready is set only when the owned characters qualify and the grace is not yet matched, so an
    // issued stamp is left alone.
    if (isMatching && !matchingData_.IsMatching)
    {
      stampAct_.SetState(MenuGraceMatchingStampAction.State.Ready);
    }

    // グレイス構成キャラの画像を一斉に取得する
    MenuImageHolderData[] images = new MenuImageHolderData[impls_.Length];
    for (int ite = 0; ite < images.Length; ++ite)
    {
      // For example, with six slots and four members, slots 4 and 5 are deactivated and get no
      // image request.
      bool isDisplayed = ite < matchingData_.MasterData.yaorozus_.Length;
      impls_[ite].object_.SetActive(isDisplayed);

      images[ite] = null;
      if (isDisplayed)
      {
        int masterId = matchingData_.MasterData.yaorozus_[ite];
        // Every request is started before any wait, so the loads proceed together rather than one
        // after another.
        images[ite] = Singleton<MenuImageManager>.Instance.GetDeformChara(masterId, MenuImageLoadType.Async);
        YaorozuData yaorozuData = yaorozuList_.Find(item => item.MasterId == masterId);
        // A member missing from the owned list keeps rate 0 and is drawn as a silhouette. A rate
        // of 1 or more is bright, and anything in between is half.
        float rate = 0f;
        if (yaorozuData != null)
        {
          rate = yaorozuData.LikabilityGraceRate;
        }
        if (rate >= 1f)
        {
          impls_[ite].color_ = LikabilityUpDialog.BrightColor;
        }
        else if (rate <= 0f)
        {
          impls_[ite].color_ = LikabilityUpDialog.SilhouetteColor;
        }
        else
        {
          impls_[ite].color_ = LikabilityUpDialog.HalfColor;
        }
      }
    }

    // 画像を取得し終わるまで待機
    foreach (MenuImageHolderData image in images)
    {
      if (image == null)
        continue;

      // Waiting on each unfinished image in turn ends only once all of them are set.
      if (!image.IsSetImage)
        yield return new WaitUntil(() => { return image.IsSetImage; });
    }

    // グレイスの対象となるやおよろずのアイコンを設定
    for (int ite = 0; ite < impls_.Length; ++ite)
    {
      if (images[ite] == null)
        continue;

      impls_[ite].image_.sprite = images[ite].Image;
      // The sprite and its colour are applied together, so no icon shows before its image is
      // ready.
      impls_[ite].image_.color = impls_[ite].color_;
    }

    isSetup_ = true;

    yield break;
  }

  void ButtonClickCallback()
  {
    // An issued stamp opens the unit dialog, provided that singleton exists. Any other state,
    // including Ready, starts the stamp action.
    if (stampAct_.StateId == MenuGraceMatchingStampAction.State.Issued)
    {
      // 印鑑が押印されている時は、MenuGraceMatchingUnitDialogを表示する
      if (SingletonBehaviour<MenuGraceMatchingUnitDialog>.IsValid)
      {
        MenuGraceMatchingUnitDialog.Show(object_, matchingData_);
      }
    }
    else
    {
      // 印鑑を押印する
      stampAct_.SetState(MenuGraceMatchingStampAction.State.Start);
    }
  }

  class Impl
  {
    public readonly GameObject object_;
    public readonly Image image_;
    public Color color_;

    public Impl(Transform root)
    {
      object_ = root.gameObject;
      image_ = object_.GetComponent<Image>();
      color_ = Color.clear;
    }
  }
}
