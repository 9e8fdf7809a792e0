/*
 * Runs screen transitions, either as a timed alpha fade of a black image or as one of five
 * transition animators looked up by path with this object's transform, and holds a tap guard to
 * block input meanwhile. Requests come through StartFade, which is yielded from another coroutine,
 * or through StartFadeRequest, which runs on its own. Both go through StartFadeImpl, which records
 * the type, raises IsFading and runs the routine looked up in fadeFuncTbl_. Each "out" type covers
 * the screen and takes the tap guard, and the matching "in" type uncovers it and releases the
 * guard. FadeInRequest picks that partner from LastRequestType.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面フェードの管理クラス
/// </summary>
public class FadeManager : SingletonBehaviour<FadeManager>
{
  public enum FadeType
  {
    FADE_IN,
    FADE_OUT,
    MAP_BATTLE_FADE_OUT,
    MAP_BATTLE_FADE_IN,
    MENU_BATTLE_FADE_OUT,
    MENU_BATTLE_FADE_IN,
    MAP_BATTLE_END_FADE_IN,
    MAP_BATTLE_END_FADE_OUT,
    MAP_FADE_IN,
    MAP_FADE_OUT,
    HOME_FADE_IN,
    HOME_FADE_OUT,
  }

  private CachedComponentFinder<Tapguard> cachedTapGuard_
    = new CachedComponentFinder<Tapguard>("TapGuard");

  private CachedComponentFinder<Animator> cachedMapBattleStartAnimator_
    = new CachedComponentFinder<Animator>("UiEncounterA");

  private CachedComponentFinder<Animator> cachedMapBattleEndAnimator_
    = new CachedComponentFinder<Animator>("UiEncounterEndA");

  private CachedComponentFinder<Animator> cachedMapStartAnimator_
    = new CachedComponentFinder<Animator>("UiTransitionQuestA/Transition");

  private CachedComponentFinder<Animator> cachedBattleStageStartAnimator_
    = new CachedComponentFinder<Animator>("UiTransitionBattleStageA/Transition");

  private CachedComponentFinder<Animator> cachedHomeAnimator_
    = new CachedComponentFinder<Animator>("UiTransitionHomeA/Transition");

  private CachedComponentFinder<Image> cachedBlackPlane_
    = new CachedComponentFinder<Image>("BlackFade");

  /// <summary>
  /// Maps every FadeType value to its routine. It must be filled by OnAwake before any request is
  /// made.
  /// </summary>
  private Dictionary<FadeType, System.Func<float, IEnumerator>> fadeFuncTbl_;

  /// <summary>
  /// As a set, it lists each animator once even if two lookups return the same one. EnableAnimator
  /// and the scaling loop in OnAwake walk it.
  /// </summary>
  private HashSet<Animator> animatorSet_ = new HashSet<Animator>();

  private Tapguard TapGuard {
    get {
      return cachedTapGuard_.GetComponent(transform);
    }
  }

  private Animator MapBattleStartAnimator {
    get {
      return cachedMapBattleStartAnimator_.GetComponent(transform);
    }
  }

  private Animator MapBattleEndAnimator {
    get {
      return cachedMapBattleEndAnimator_.GetComponent(transform);
    }
  }

  private Animator MapStartAnimator {
    get {
      return cachedMapStartAnimator_.GetComponent(transform);
    }
  }

  private Animator BattleStageStartAnimator {
    get {
      return cachedBattleStageStartAnimator_.GetComponent(transform);
    }
  }

  private Animator HomeAnimator {
    get {
      return cachedHomeAnimator_.GetComponent(transform);
    }
  }

  private Image BlackPlane {
    get {
      return cachedBlackPlane_.GetComponent(transform);
    }
  }

  private float BlackPlaneAlpha {
    get {
      return BlackPlane.color.a;
    }
    set {
      // Color is a struct, so the alpha is changed on a copy and then written back.
      Color c = BlackPlane.color;
      c.a = value;
      BlackPlane.color = c;
    }
  }

  public FadeType LastRequestType { get; private set; }

  public bool IsFading { get; private set; }

  protected override void OnAwake() {
    base.OnAwake();
    IsFading = false;

    fadeFuncTbl_ = new Dictionary<FadeType, System.Func<float, IEnumerator>>() {
      { FadeType.FADE_IN,  FadeIn },
      { FadeType.FADE_OUT, FadeOut },
      { FadeType.MAP_BATTLE_FADE_OUT, MapBattleStartFadeOut },
      { FadeType.MAP_BATTLE_FADE_IN, MapBattleStartFadeIn },
      { FadeType.MENU_BATTLE_FADE_OUT, BattleStageStartFadeOut },
      { FadeType.MENU_BATTLE_FADE_IN, BattleStageStartFadeIn },
      { FadeType.MAP_BATTLE_END_FADE_IN, MapBattleEndFadeIn },
      { FadeType.MAP_BATTLE_END_FADE_OUT, MapBattleEndFadeOut },
      { FadeType.MAP_FADE_IN, MapStartFadeIn },
      { FadeType.MAP_FADE_OUT, MapStartFadeOut },
      { FadeType.HOME_FADE_IN, HomeFadeIn },
      { FadeType.HOME_FADE_OUT, HomeFadeOut },
    };

    animatorSet_.Add(MapBattleStartAnimator);
    animatorSet_.Add(MapBattleEndAnimator);
    animatorSet_.Add(MapStartAnimator);
    animatorSet_.Add(BattleStageStartAnimator);
    animatorSet_.Add(HomeAnimator);

    foreach (Animator a in animatorSet_) {
      a.transform.SetLocalScale2D(new Vector2(CanvasExtensions.PixelPerUnit, CanvasExtensions.PixelPerUnit));
    }

    // The manager starts hidden, with the black image off and transparent. The request paths
    // reactivate it, because coroutines cannot start on an inactive object.
    gameObject.SetActive(false);
    BlackPlane.gameObject.SetActive(false);
    BlackPlaneAlpha = 0;
  }

  private void EnableAnimator(Animator animator) {
    foreach (Animator a in animatorSet_) {
      // Only the given animator stays active; passing null turns all of them off.
      a.gameObject.SetActive(a == animator);
    }
  }

  private Animator GetActiveAnimator() {
    return animatorSet_.FirstOrDefault(a => a.gameObject.activeSelf);
  }

  /// <summary>
  /// フェードインの開始リクエスト
  /// </summary>
  public static IEnumerator StartFade(FadeType type, float fadeSecond = 0) {
    if (SingletonBehaviour<FadeManager>.IsValid) {
      // Without a valid instance this yields nothing and ends at once. The impl runs as a nested
      // iterator of the caller's coroutine, not through StartCoroutine here.
      yield return SingletonBehaviour<FadeManager>.Instance.StartFadeImpl(type, fadeSecond);
    }
  }

  /// <summary>
  /// フェードインの開始リクエスト
  /// </summary>
  public void StartFadeRequest(FadeType type, float fadeSecond = 0) {
    gameObject.SetActive(true);
    StartCoroutine(StartFadeImpl(type, fadeSecond));
  }

  private IEnumerator StartFadeImpl(FadeType type, float fadeSecond = 0) {
    LastRequestType = type;
    // The StartFade path never goes through StartFadeRequest, and the fade routines call
    // StartCoroutine on this object, so activation is needed here too.
    gameObject.SetActive(true);
    IsFading = true;
    // IsFading drops only after the whole routine has finished, including its waits on the
    // animator.
    yield return fadeFuncTbl_[type](fadeSecond);
    IsFading = false;
  }

  private void SetTapguard(bool active) {
    // Clears any requests and, when active, adds a single one, so each fade sets the guard
    // directly instead of relying on earlier calls.
    TapGuard.ClearRequest();
    if (active) {
      TapGuard.AddRequest();
    }
  }

  private IEnumerator FadeIn(Animator animator, float fadeSecond) {
    EnableAnimator(animator);

    BlackPlaneAlpha = 0.0f;
    BlackPlane.gameObject.SetActive(false);
    yield return StartCoroutine(PlayOut(animator, fadeSecond));
  }

  private IEnumerator PlayOut(Animator animator, float time) {
    EnableAnimator(animator);
    if (animator == null) {
      yield break;
    }
    // The animator "in" types end here: the Out trigger plays the animator's exit, and once its
    // layer-0 state is Hide the tap guard is released.
    animator.SetTrigger("Out");
    int hash = Animator.StringToHash("Hide");
    yield return new WaitWhile(() => animator.GetCurrentAnimatorStateInfo(0).shortNameHash != hash);
    SetTapguard(false);
  }

  private IEnumerator FadeOut(Animator animator, float fadeSecond) {
    EnableAnimator(animator);
    BlackPlane.gameObject.SetActive(true);

    SetTapguard(true);

    // Example: a fadeSecond of 0.5 started at time 10 gives a limit of 10.5; at 10.2 the remainder
    // 0.3 / 0.5 = 0.6 sets alpha to 0.4. With a fadeSecond of 0 the loop is skipped and alpha goes
    // straight to 1, so there is no division by zero.
    float limitSecond = Time.time + fadeSecond;
    while (Time.time < limitSecond) {
      float alpha = (limitSecond - Time.time) / fadeSecond;
      BlackPlaneAlpha = 1 - alpha;
      yield return null;
    }
    // Alpha is forced to exactly 1 because the last loop frame stops short of it.
    BlackPlaneAlpha = 1;

    if (animator != null) {
      // The animator, if one is given, jumps straight to Show without playing its In animation.
      animator.Play("Show");
    }

    yield return null;
  }

  private IEnumerator PlayIn(Animator animator, float time) {
    EnableAnimator(animator);
    if (animator == null) {
      yield break;
    }
    SetTapguard(true);
    animator.SetTrigger("In");
    // One frame passes after the trigger before the state is polled for Show, giving the animator
    // an update in which to act on it.
    yield return null;
    int hash = Animator.StringToHash("Show");
    yield return new WaitWhile(() => animator.GetCurrentAnimatorStateInfo(0).shortNameHash != hash);
  }

  /// <summary>
  /// フェードインの実態.
  /// </summary>
  private IEnumerator FadeIn(float fadeSecond) {
    EnableAnimator(null);
    BlackPlane.gameObject.SetActive(true);

    // Runs the black alpha from 1 down to 0 over fadeSecond using scaled Time.time; with 0 seconds
    // the image clears at once.
    float limitSecond = Time.time + fadeSecond;
    while (Time.time < limitSecond) {
      float alpha = (limitSecond - Time.time) / fadeSecond;
      BlackPlaneAlpha = alpha;
      yield return null;
    }
    BlackPlaneAlpha = 0;
    BlackPlane.gameObject.SetActive(false);

    // The guard is released only after the image is hidden, so input stays blocked for the whole
    // fade.
    SetTapguard(false);
  }

  /// <summary>
  /// フェードアウトの実態.
  /// </summary>
  private IEnumerator FadeOut(float fadeSecond) {
    // A plain fade-out is the animator version called with null, so the black image alone covers
    // the screen.
    yield return StartCoroutine(FadeOut(null, fadeSecond));
  }

  private IEnumerator MapBattleStartFadeIn(float fadeSecond) {
    yield return StartCoroutine(PlayOut(MapBattleStartAnimator, fadeSecond));
  }

  private IEnumerator MapBattleStartFadeOut(float fadeSecond) {
    // Removes any black cover so only the encounter animation shows; the other animator fade-outs
    // leave the black image as it is.
    BlackPlane.gameObject.SetActive(false);
    BlackPlaneAlpha = 0;
    yield return StartCoroutine(PlayIn(MapBattleStartAnimator, fadeSecond));
  }

  private IEnumerator BattleStageStartFadeIn(float fadeSecond) {
    yield return StartCoroutine(PlayOut(BattleStageStartAnimator, fadeSecond));
  }

  private IEnumerator BattleStageStartFadeOut(float fadeSecond) {
    yield return StartCoroutine(PlayIn(BattleStageStartAnimator, fadeSecond));
  }

  private IEnumerator MapBattleEndFadeIn(float fadeSecond) {
    yield return StartCoroutine(PlayOut(MapBattleEndAnimator, fadeSecond));
  }

  private IEnumerator MapBattleEndFadeOut(float fadeSecond) {
    yield return StartCoroutine(PlayIn(MapBattleEndAnimator, fadeSecond));
  }

  private IEnumerator MapStartFadeIn(float fadeSecond) {
    yield return StartCoroutine(PlayOut(MapStartAnimator, fadeSecond));
  }

  private IEnumerator MapStartFadeOut(float fadeSecond) {
    yield return StartCoroutine(PlayIn(MapStartAnimator, fadeSecond));
  }

  private IEnumerator HomeFadeIn(float fadeSecond) {
    yield return StartCoroutine(PlayOut(HomeAnimator, fadeSecond));
  }

  private IEnumerator HomeFadeOut(float fadeSecond) {
    yield return StartCoroutine(PlayIn(HomeAnimator, fadeSecond));
  }

  /// <summary>
  /// FadeInのリクエスト
  /// </summary>
  public void FadeInRequest(float fadeSecond = 0) {
    // Before any request, LastRequestType is FADE_IN, the enum's first value. Like every "in" type
    // it matches no case, so nothing starts.
    switch (LastRequestType) {
    case FadeType.FADE_OUT:
      // fadeSecond is passed on, but only the plain FADE_IN uses it for timing.
      StartCoroutine(StartFadeImpl(FadeType.FADE_IN, fadeSecond));
      break;
    case FadeType.MAP_BATTLE_FADE_OUT:
      StartCoroutine(StartFadeImpl(FadeType.MAP_BATTLE_FADE_IN, fadeSecond));
      break;
    case FadeType.MENU_BATTLE_FADE_OUT:
      StartCoroutine(StartFadeImpl(FadeType.MENU_BATTLE_FADE_IN, fadeSecond));
      break;
    case FadeType.MAP_BATTLE_END_FADE_OUT:
      StartCoroutine(StartFadeImpl(FadeType.MAP_BATTLE_END_FADE_IN, fadeSecond));
      break;
    case FadeType.MAP_FADE_OUT:
      StartCoroutine(StartFadeImpl(FadeType.MAP_FADE_IN, fadeSecond));
      break;
    case FadeType.HOME_FADE_OUT:
      StartCoroutine(StartFadeImpl(FadeType.HOME_FADE_IN, fadeSecond));
      break;
    }
  }
}
