/*
 * Hosts the account-linking page of the options menu and switches between it and two sub-pages: a
 * login form (MenuInheritanceLink) and a sign-up page (MenuInheritanceRegister). Both sub-pages
 * are built under this page's object in SetupCoroutine. Opening a sub-page shows it and hides this
 * page. Update polls each sub-page's flags, and when one reports back or completion it clears that
 * sub-page's state, hides it and shows this page again. This page's own back button only sets
 * IsBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuInheritance : MenuOptionBase
{
  private MenuMilestone milestone_;
  private MenuInOutAnimator animator_;

  private Transform root_;
  private GameObject viewLinked_;
  private MenuInheritanceLink link_;						// 連携先
  private MenuInheritanceRegister register_;		// 連携元

  private starling.CachedGameObject cachedObject_ = new starling.CachedGameObject("UI/Option/Inheritance");

  public MenuInheritance(Transform parent) : base(parent, "InheritanceRoot") { }

  public bool IsBack { get; private set; }

  protected override IEnumerator SetupCoroutine()
  {
    isSetup_ = false;

    // マイルストーン
    milestone_ = new MenuMilestone(object_.transform, object_.name + "Milestone");
    milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleInheritance");
    ClearBackFlag();

    MenuAnimatorObject animObj = new MenuAnimatorObject(object_.transform, cachedObject_.I, "Inheritance");
    animator_ = animObj.Animator;
    root_ = animObj.RootObject.transform;
    link_ = new MenuInheritanceLink(object_.transform);				//委譲先設定
    register_ = new MenuInheritanceRegister(object_.transform);	//連携元設定

    // ステータス
    Transform layoutRoot = root_.Find("List/Scroll View/Viewport/ListLayout");

    // 連携方法
    Button helpBtn = layoutRoot.Find("Guide/OptionPlate").GetComponent<Button>();
    // The buttons below are found by path under the scroll-list layout. A path that no longer
    // matches the prefab makes Find return null, and the GetComponent call then throws.
    helpBtn.onClick.AddListener(()=>{ MenuOpenURL.Open(MenuOpenURL.Url.InheritanceHelp); } );

    Button linkBtn = layoutRoot.Find("Code/OptionPlate").GetComponent<Button>();
    linkBtn.onClick.AddListener(OpenInheritanceLink);

    // 新規登録
    Button registerBtn = layoutRoot.Find("SignUp/OptionPlate").GetComponent<Button>();
    registerBtn.onClick.AddListener(OpenInheritanceRgister);

    // リンク済みテキスト
    viewLinked_ = layoutRoot.Find("TextLogin").gameObject;
    // The linked text is hidden at setup. Update turns it on once the saved linked flag is true
    // and never turns it off again.
    viewLinked_.SetActive(false);

    // セットアップ完了
    SetActive(true);

    isSetup_ = true;
    yield return null;
  }

  public override IEnumerator Destroy()
  {
    SetActive(false);
    yield return new WaitWhile(() => { return !animator_.IsName(0, "Hide"); });
    yield return base.Destroy();
  }

  public void Update()
  {
    // Update does nothing until SetupCoroutine has finished, because the checks below dereference
    // viewLinked_, link_ and register_.
    if (isSetup_ == false)
      return;

    // リンク済みならばテキスト表示
    if(Singleton<LocalSaveData.Body>.Instance.isLinkedBralavex_ == true)
    {
      viewLinked_.SetActive(true);
    }

    // 委譲先が閉じる場合  
    if (link_.IsBack || link_.IsComplete)
    {
      // Only the link page reports completion. After a successful login it returns to this page by
      // the same path as back, and ClearState keeps this from firing again on the next call.
      BackFromLink();
    }

    if (register_.IsBack)
    {
      BackFromRegister();
    }
  }

  public void SetActive(bool isActive)
  {
    if (isActive)
    {
      MenuManager.RegisterBackButtonAction(BackButtonCallback);
      animator_.In();
      milestone_.SetActive(isActive);
    }
    else
    {
      animator_.Out();
      milestone_.SetActive(isActive);
    }
  }

  private void BackButtonCallback()
  {
    IsBack = true;
  }

  public void ClearBackFlag()
  {
    IsBack = false;
  }

  // 演出：フェードイン
  public override IEnumerator FadeIn()
  {
    yield return new WaitWhile(() => { return milestone_ == null; });

    SetActive(true);
    yield return new WaitWhile(() => { return !animator_.IsName(0, "Show"); });
  }
  // 演出：フェードアウト
  public override IEnumerator FadeOut()
  {
    yield return new WaitWhile(() => { return milestone_ == null; });

    SetActive(false);
    yield return new WaitWhile(() => { return !animator_.IsName(0, "Hide"); });

  }

  // 連携先を開く
  private void OpenInheritanceLink()
  {
    // 表示を変える
    link_.SetActive(true);
    // 自分を閉じる
    SetActive(false);
  }

  // 連携元を開く
  private void OpenInheritanceRgister()
  {
		// 表示を変える
		register_.SetActive(true);
		// 自分を閉じる
		SetActive(false);
  }

	// 連携先を閉じる
	private void BackFromLink()
	{
		link_.ClearState();
		link_.SetActive(false);
		// Showing this page last registers its own BackButtonCallback again, after the link page
		// registered its callback when it was opened.
		SetActive(true);
	}

	// 連携元を閉じる
	private void BackFromRegister()
	{
		register_.ClearState();
		register_.SetActive(false);
		SetActive(true);
	}
}
