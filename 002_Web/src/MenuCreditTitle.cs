/*
 * Runs the credits screen of the options menu. SetupCoroutine builds the animated view from a
 * cached prefab and shows it. FadeIn, FadeOut and Destroy play the In or Out animation and wait on
 * the animator's layer-0 state. The back button only raises IsBack, which the caller polls and
 * resets with ClearBackFlag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuCreditTitle : MenuOptionBase
{
  private MenuInOutAnimator animator_;

  private starling.CachedGameObject cachedObject_ = new starling.CachedGameObject("UI/Option/Credit");

  public MenuCreditTitle(Transform parent) : base(parent, "CreditTitleRoot") { }

  public bool IsBack { get; private set; }

  protected override IEnumerator SetupCoroutine()
  {
    isSetup_ = false;

    ClearBackFlag();

    MenuAnimatorObject animObj = new MenuAnimatorObject(object_.transform, cachedObject_.I, "CreditTitle");
    animator_ = animObj.Animator;

    SetActive(true);

    isSetup_ = true;
    yield return null;
  }

  public override IEnumerator Destroy()
  {
    SetActive(false);
    // Waits until layer 0 of the animator reports the Hide state, so the Out animation finishes
    // before base.Destroy runs.
    yield return new WaitWhile(() => { return !animator_.IsName(0, "Hide"); });
    yield return base.Destroy();
  }

  public void SetActive(bool isActive)
  {
    if (isActive)
    {
      MenuManager.RegisterBackButtonAction(BackButtonCallback);
      animator_.In();
    }
    else
    {
      animator_.Out();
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
    // animator_ stays null until SetupCoroutine has run, so the fade waits for setup before
    // calling SetActive.
    yield return new WaitWhile(() => { return animator_ == null; });

    SetActive(true);
    yield return new WaitWhile(() => { return !animator_.IsName(0, "Show"); });
  }
  // 演出：フェードアウト
  public override IEnumerator FadeOut()
  {
    yield return new WaitWhile(() => { return animator_ == null; });

    SetActive(false);
    yield return new WaitWhile(() => { return !animator_.IsName(0, "Hide"); });
  }
}
