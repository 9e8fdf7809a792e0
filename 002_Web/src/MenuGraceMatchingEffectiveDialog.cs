/*
 * Builds and runs a dialog listing the combined effects of all matched graces. Awake loads the
 * sentence data and prepares the dialog hidden at zero scale. Show starts a coroutine that fills
 * the list through SetupMessage, puts a dark panel behind it and plays the in animation. After the
 * apply button is pressed, it plays the out animation and destroys the rows and panel, so the next
 * Show rebuilds them from current data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuGraceMatchingEffectiveDialog : MonoBehaviour {

  private MenuAnimatorObject animObj_;
  private VerticalLayoutGroup layoutGrp_;
  private bool isShowing_ = false;
  /// <summary>
  /// Set by the apply button and read by ShowCoroutine's wait. Show resets it, so a press from an
  /// earlier opening cannot close the new one at once.
  /// </summary>
  private bool isClose_ = false;
  private MenuGraceEffectFixedSentenceData graceEffect_;
  private MenuGraceEffectRangeFixedSentenceData graceRange_;
  private MenuElementFixedSentenceData element_;
  private MenuEquipmentFixedSentenceData equipment_;
  private readonly starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Dialog/DialogCommonVertical");
  private readonly starling.CachedGameObject cacheText_ = new starling.CachedGameObject("UI/Yaorozu/GraceUnit/CombinationText");

  private void Awake()
  {
    graceEffect_ = ResourceLoader.Load<MenuGraceEffectFixedSentenceData>("Menu/Scriptable/MenuGraceEffectFixedSentenceData", ResourceLoader.DataFolder.Root);
    graceRange_ = ResourceLoader.Load<MenuGraceEffectRangeFixedSentenceData>("Menu/Scriptable/MenuGraceEffectRangeFixedSentenceData", ResourceLoader.DataFolder.Root);
    element_ = ResourceLoader.Load<MenuElementFixedSentenceData>("Menu/Scriptable/MenuElementFixedSentenceData", ResourceLoader.DataFolder.Root);
    equipment_ = ResourceLoader.Load<MenuEquipmentFixedSentenceData>("Menu/Scriptable/MenuEquipmentFixedSentenceData", ResourceLoader.DataFolder.Root);
    animObj_ = new MenuAnimatorObject(transform, cacheObj_.I, "GraceUnitCombinationDialog");

    Transform rootTr = animObj_.RootObject.transform;
    // Zero scale keeps the root invisible right after creation.
    rootTr.localScale = Vector3.zero;

    layoutGrp_ = rootTr.Find("ContentSpace/ScrollView/Viewport/List").GetComponent<VerticalLayoutGroup>();
    ExButton cancelBtn = rootTr.Find("FooterSpace/BtnSpace/LayoutItem/BtnCancel").GetComponent<ExButton>();
    ExButton applyBtn = rootTr.Find("FooterSpace/BtnSpace/LayoutItem/BtnApply").GetComponent<ExButton>();
    // Only the apply button is used, so the cancel button's layout slot is hidden.
    cancelBtn.transform.parent.gameObject.SetActive(false);
    applyBtn.onClick.AddListener(() => { isClose_ = true; });

    TMPro.TextMeshProUGUI titleTxt = rootTr.Find("HeaderSpace/TitleName/TextTitle").GetComponent<TMPro.TextMeshProUGUI>();
    titleTxt.text = MixedTextMasterData.GetValue("MenuGraceEffectiveDialog");
  }

  public void Show()
  {
    if (isShowing_)
      return;

    isShowing_ = true;
    isClose_ = false;
    StartCoroutine(ShowCoroutine());
  }

  IEnumerator ShowCoroutine()
  {
    isShowing_ = true;

    yield return SetupMessage();

    MenuPanelObject panel = new MenuPanelObject(animObj_.RootObject.transform, "PanelObject", Vector3.zero, new Vector2(Screen.width, Screen.height), MenuPanelObject.BlackTranslucent());
    // Moving the panel to first sibling draws it behind the rest of the dialog root.
    panel.Object.transform.SetAsFirstSibling();

    animObj_.Animator.In();
    yield return new WaitUntil(() => { return isClose_; });
    isClose_ = false;
    animObj_.Animator.Out();

    // One frame passes after the out animation starts, before the rows and panel are destroyed.
    yield return null;

    layoutGrp_.transform.DestroyChildren();
    Destroy(panel.Object);

    isShowing_ = false;
  }

  IEnumerator SetupMessage()
  {
    // 引数クラスの準備
    MenuGraceMatchingEffectRange.SentenceBundle bundle = new MenuGraceMatchingEffectRange.SentenceBundle();
    bundle.range_ = graceRange_;
    bundle.equipment_ = equipment_;
    bundle.element_ = element_;
    bundle.rarity_ = Singleton<FixedSentenceUtility>.Instance.RaritySentence;
    bundle.tribe_ = Singleton<FixedSentenceUtility>.Instance.TribeSentence;

    // 中断用クラスの準備
    MenuTimeWatcher timeWatch = new MenuTimeWatcher(200);
    // When the watcher reports its limit reached, both loops reset it and yield one frame, which
    // spreads long lists over several frames.
    timeWatch.Set();

    // 効果リストを作成
    MenuGraceMatchingEffectList effectList = new MenuGraceMatchingEffectList(bundle);
    
    // 設定されているグレイスに対してリストに詰めていく
    foreach (GraceMatchingData data in GraceMatchingBundle.DataList)
    {
      // Only graces that are already matched add their effect values; unmatched ones are skipped
      // entirely.
      if (!data.IsMatching)
        continue;

      GraceMatchingMasterData masterData = data.MasterData;
      // The master data supplies effect id, amount, range id and range target, in the order Add
      // expects.
      effectList.Add(masterData.effectiveEnum_, masterData.effectiveValue_, masterData.targetEnum_, masterData.EffectiveTargetInt);

      //  スイッチング処理
      if (timeWatch.IsOver())
      {
        timeWatch.Set();
        yield return null;
      }
    }

    foreach (MenuGraceMatchingEffectList.Data data in effectList.DataList)
    {
      string effectMsgFormat = graceEffect_.GetFormat(data.EffectId);
      // One text template serves as both the range row origin and the effect row origin. Each
      // entry's effect format is looked up by its EffectId.
      data.CreateMessage(layoutGrp_.transform, cacheText_.I, cacheText_.I, effectMsgFormat);

      //  スイッチング処理
      if (timeWatch.IsOver())
      {
        timeWatch.Set();
        yield return null;
      }
    }
  }
}
