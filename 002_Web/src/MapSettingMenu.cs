/*
 * Drives the map options panel. Start creates the sound and notice helpers for their sub-panels,
 * wires the close button and hides the panel, so Open must not run before Start. Open shows the
 * panel, adds a tap guard request, copies saved settings into the controls and sets the Option
 * game state. Closing releases the request, resets the game state and hides the panel after the
 * "Out" animation.
 */
using System.Collections;

using UnityEngine;

public class MapSettingMenu : MonoBehaviour
{

  private MapSoundSetting sound_;
  private MapPointNoticeSetting notice_;

  private CachedComponentFinder<Transform> cachedSoundSetting_ = new CachedComponentFinder<Transform>("MapMenu/ScrollView/Viewport/Content/SoundSetting");
  private CachedComponentFinder<Transform> cachedNoticeSetting_ = new CachedComponentFinder<Transform>("MapMenu/ScrollView/Viewport/Content/NoticeSetting");
  private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>("MapMenu");
  private CachedComponentFinder<ExButton> cachedCloseButton_ = new CachedComponentFinder<ExButton>("MapMenu/BtnCancelSpace/BtnCancel");
  private CachedComponentFinder<Tapguard> cachedTapGuard_ = new CachedComponentFinder<Tapguard>("Tapguard");

  private Transform CachedSoundSetting
  {
    get { return cachedSoundSetting_.GetComponent(transform); }
  }
  private Transform CachedNoticeSetting
  {
    get { return cachedNoticeSetting_.GetComponent(transform); }
  }
  private Animator CachedAnimator
  {
    get { return cachedAnimator_.GetComponent(transform); }
  }
  private ExButton CachedCloseButton
  {
    get { return cachedCloseButton_.GetComponent(transform); }
  }
  private Tapguard CachedTapGuard
  {
    get { return cachedTapGuard_.GetComponent(transform); }
  }

  private void Start()
  {
    sound_ = new MapSoundSetting(CachedSoundSetting);
    notice_ = new MapPointNoticeSetting(CachedNoticeSetting);

    CachedCloseButton.SetButtonSE(ExButton.SEType.Cancel);
    CachedCloseButton.onClick.AddListener(() =>
    {
      StartCoroutine(OnHide());
    });

    // The panel starts hidden until Open is called.
    CachedAnimator.gameObject.SetActive(false);
  }

  public void Open()
  {
    CachedAnimator.gameObject.SetActive(true);
    CachedAnimator.SetTrigger("In");

    // Each Open adds one tap guard request, and OnHide removes one, so the two must stay paired.
    CachedTapGuard.AddRequest();

    notice_.SetPointNotice();
    sound_.SetSound();
    if (MapBody.Available)
    {
      SingletonBehaviour<MapBody>.Instance.MapData.MapGameState = MapGameState.Option;
    }
  }

  private IEnumerator OnHide()
  {
    CachedTapGuard.SubRequest();
    if (MapBody.Available)
    {
      SingletonBehaviour<MapBody>.Instance.MapData.ResetGameState();
    }
    yield return CachedAnimator.PlayUpdate("Out");
    // Deactivation waits until the "Out" animation has finished playing.
    CachedAnimator.gameObject.SetActive(false);
  }

}
