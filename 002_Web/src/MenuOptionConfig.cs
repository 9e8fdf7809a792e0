/*
 * Runs the options settings page: BGM, SE and voice volume sliders plus a notice on/off toggle,
 * each bound to the MenuLocalDataUtility singleton. SetupCoroutine builds the animated view and
 * its milestone title, loads the current values into the controls and shows the page. Changes are
 * written to MenuLocalDataUtility as soon as a slider or the toggle moves. Save is called only
 * when the back button fires, at the same moment IsBack is raised for the caller to poll and reset
 * with ClearBackFlag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuOptionConfig : MenuOptionBase
{
  private MenuMilestone milestone_;
  private MenuInOutAnimator animator_;

  private Transform configRoot_;
  private Slider seVolume_;
  private Slider bgmVolume_;
  private Slider voiceVolume_;
  private MenuToggle noticeTgl_;

  private starling.CachedGameObject cachedObject_ = new starling.CachedGameObject("UI/Option/Config");

  public MenuOptionConfig(Transform parent) : base(parent, "ConfigRoot") { }

  public bool IsBack { get; private set; }

  protected override IEnumerator SetupCoroutine()
  {
    isSetup_ = false;

    // マイルストーン
    milestone_ = new MenuMilestone(object_.transform, object_.name + "Milestone");
    milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleOptionSetting");

    ClearBackFlag();

    MenuAnimatorObject animObj = new MenuAnimatorObject(object_.transform, cachedObject_.I, "Config");
    animator_ = animObj.Animator;
    configRoot_ = animObj.RootObject.transform;

    SetupInfo();

    SetActive(true);

    isSetup_ = true;
    yield return null;
  }

  public override IEnumerator Destroy()
  {
    SetActive(false);
    // Waits for layer 0 of the animator to reach Hide before calling base.Destroy, so the Out
    // animation plays in full.
    yield return new WaitWhile(() => { return !animator_.IsName(0, "Hide"); });
    yield return base.Destroy();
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

    // 保存を行う
    Singleton<MenuLocalDataUtility>.Instance.Save();
  }

  public void ClearBackFlag()
  {
    IsBack = false;
  }

  private void SetupInfo()
  {
    SetupSound(configRoot_);
    SetupNotice(configRoot_);
  }

  private void SetupSound(Transform root)
  {
    UnityEngine.Transform contentSpace = root.Find("SoundSetting/ContentSpace");
    bgmVolume_ = contentSpace.Find("BGM/Slider").GetComponent<Slider>();
    seVolume_ = contentSpace.Find("SE/Slider").GetComponent<Slider>();
    voiceVolume_ = contentSpace.Find("Voice/Slider").GetComponent<Slider>();

    // Each slider gets its saved value before its listener is attached, so loading the value does
    // not write it back through SetAudioVolume.
    bgmVolume_.value = Singleton<MenuLocalDataUtility>.Instance.GetAudioVolume(MenuLocalDataUtility.Audio.BGM);
    bgmVolume_.onValueChanged.AddListener((float val) => { Singleton<MenuLocalDataUtility>.Instance.SetAudioVolume(MenuLocalDataUtility.Audio.BGM, val); });
    seVolume_.value = Singleton<MenuLocalDataUtility>.Instance.GetAudioVolume(MenuLocalDataUtility.Audio.SE);
    seVolume_.onValueChanged.AddListener((float val) => { Singleton<MenuLocalDataUtility>.Instance.SetAudioVolume(MenuLocalDataUtility.Audio.SE, val); });
    voiceVolume_.value = Singleton<MenuLocalDataUtility>.Instance.GetAudioVolume(MenuLocalDataUtility.Audio.Voice);
    voiceVolume_.onValueChanged.AddListener((float val) => { Singleton<MenuLocalDataUtility>.Instance.SetAudioVolume(MenuLocalDataUtility.Audio.Voice, val); });
  }

  private void SetupNotice(Transform root)
  {
    UnityEngine.Transform tglRoot = root.Find("NoticeSetting/ContentSpace/Tgl");
    // Sound and the toggle animator are switched off before IsOn is set from saved data. Both are
    // turned back on only in NoticeToggleAnimatorOnCoroutine, which runs through a
    // MenuCoroutineComponent added to the toggle's object.
    noticeTgl_ = new MenuToggle(tglRoot.GetComponent<Toggle>(), tglRoot.GetComponent<UnityEngine.Animator>());
    noticeTgl_.ToggleEvent.IsCallSe = false;
    noticeTgl_.IsOn = Singleton<MenuLocalDataUtility>.Instance.GetNotice();
    noticeTgl_.Animator.enabled = false;
    noticeTgl_.ToggleEvent.OnEvent.AddListener(()=> { Singleton<MenuLocalDataUtility>.Instance.SetNotice(true); });
    noticeTgl_.ToggleEvent.OffEvent.AddListener(()=> { Singleton<MenuLocalDataUtility>.Instance.SetNotice(false); });
    MenuCoroutineComponent comp = tglRoot.gameObject.AddComponent<MenuCoroutineComponent>();
    comp.SetCoroutine(new MenuCoroutineFunc(new MenuCoroutineFunc.DelegateFunc(this.NoticeToggleAnimatorOnCoroutine)));
  }

  private IEnumerator NoticeToggleAnimatorOnCoroutine()
  {
    // Resets the Normal, On and Off triggers before enabling the animator, so no trigger left over
    // from loading the saved state is acted on.
    noticeTgl_.Animator.ResetTrigger("Normal");
    noticeTgl_.Animator.ResetTrigger("On");
    noticeTgl_.Animator.ResetTrigger("Off");

    noticeTgl_.ToggleEvent.IsCallSe = true;
    noticeTgl_.Animator.enabled = true;

    yield return null;
  }

  // 演出：フェードイン
  public override IEnumerator FadeIn()
  {
    // milestone_ is assigned first in SetupCoroutine, which also sets animator_ before it yields,
    // so waiting on milestone_ holds the fade until setup has run.
    yield return new WaitWhile(()=> { return milestone_ == null;});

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

}
