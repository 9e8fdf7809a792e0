/*
 * Displays a single picture inside a transition prefab whose Animator plays In and Out states,
 * with the clips for those states swapped per MapTransition. Initialize must run once before
 * anything else: it builds the transition and image objects and installs an
 * AnimatorOverrideController so ReplaceAnimation can substitute clips. Show and Hide each start
 * one coroutine, stored in transitionCoroutine_, and stop any that is still running. showPending_
 * tells OnHide, when it runs inside OnShow, not to deactivate the object. Showing while a picture
 * is already visible first fades the old one out.
 */
using UnityEngine;
using System.Collections;
using starling;

public class MapScenarioPicture : MonoBehaviour
{
	private Animator transitionAnimator_;
	private CanvasGroup transitionAlpha_;
	private UnityEngine.UI.Image image_;
	private Vector2 localPosition_;
	/// <summary>
	/// Holds the show or hide coroutine that is running, and is null when idle, so a new call can
	/// stop it.
	/// </summary>
	private IEnumerator transitionCoroutine_;
	/// <summary>
	/// Set from Show until OnShow finishes, and cleared by Hide.
	/// </summary>
	private bool showPending_;
	protected GameObject imageObject_;
	/// <summary>
	/// Indexed by MapTransition cast to int; slot 0 is null and None never reads these arrays,
	/// so the order must match the enum.
	/// </summary>
	private readonly CachedObject<AnimationClip>[] InTransitions = new[]
	{
		null,
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/FadeIn", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/ScaleIn", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideRightIn", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideLeftIn", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideBottomIn", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideTopIn", ResourceLoader.DataFolder.Root)
	};
	private readonly CachedObject<AnimationClip>[] OutTransitions = new[]
	{
		null,
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/FadeOut", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/ScaleOut", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideRightOut", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideLeftOut", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideBottomOut", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Transition/Animations/SlideTopOut", ResourceLoader.DataFolder.Root)
	};
	/// <summary>
	/// Instantiated once in Initialize; the image prefab is placed inside it so the transition
	/// animation carries the image.
	/// </summary>
	private CachedObject transitionPrefab_ = new CachedObject("UI/_Common/Transition/Transition");
	private CachedObject imagePrefab_ = new CachedObject("UI/_Common/Illustration/IllustrationCommon");

	// 初期化
	public virtual void Initialize()
	{
		// The transition object is the Animator and CanvasGroup owner that every later call
		// drives.
		var transitionObject = Instantiate(transitionPrefab_.I, gameObject.transform, false) as GameObject;
		// イラストを設定して生成
		imageObject_ = Instantiate(imagePrefab_.I, transitionObject.transform, false) as GameObject;
		image_ = imageObject_.GetComponentInChildren<UnityEngine.UI.Image>();
		transitionAnimator_ = transitionObject.GetComponent<Animator>();

		// アニメーションを上書き出来るように
		var overrideController = new AnimatorOverrideController();
		// Wrapping the original controller keeps its states and transitions, so only the clips
		// named FadeIn and FadeOut are replaced per call.
		overrideController.runtimeAnimatorController = transitionAnimator_.runtimeAnimatorController;
		transitionAnimator_.runtimeAnimatorController = overrideController;
		// Starts in the Hide state, and the image is disabled as well, so nothing is visible until
		// Show.
		transitionAnimator_.Play("Hide");
		// 透明度など調整用
		transitionAlpha_ = transitionObject.GetComponent<CanvasGroup>();
		// 要素を非表示に
		image_.enabled = false;
	}

	// 立ち絵をセット
	protected void SetImage(Sprite sprite)
	{
		image_.sprite = sprite;
		// The image is sized to the sprite's pixel rect, so sprites of different sizes keep their
		// proportions.
		imageObject_.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		// Lifts the picture by a quarter of its height; an 800-pixel-tall sprite gives y = 200.
		// localPosition_.x is never assigned and stays 0.
		localPosition_.y = sprite.rect.height * 0.25f;
		transform.localPosition = localPosition_;
	}

	// 表示
	public void Show(Sprite sprite, MapTransition transition, float animSpeed, Vector2 offset, float scale)
	{
		// 初表示時はActiveになるのでここで回避
		gameObject.SetActive(true);
		// An interrupted transition may have left the animated position and alpha partway.
		// Resetting them and disabling the image gives the new OnShow a clean start and skips its
		// fade-out step.
		if (transitionCoroutine_ != null)
		{
			transitionAnimator_.transform.localPosition = Vector3.zero;
			transitionAlpha_.alpha = 1.0f;
			image_.enabled = false;
			StopCoroutine(transitionCoroutine_);
		}
		showPending_ = true;
		transitionCoroutine_ = OnShow(sprite, transition, animSpeed, offset, scale);
		StartCoroutine(transitionCoroutine_);
	}

	// 表示するコルーチン
	private IEnumerator OnShow(Sprite sprite, MapTransition transition, float animSpeed, Vector2 offset, float scale)
	{
		// ピクチャー表示中なら非表示
		if (image_.enabled)
		{
			// showPending_ is still true here, so this nested hide keeps the object active.
			yield return OnHide(MapTransition.Fade, 1.0f);
		}

		// 立ち絵変更
		if (sprite != null)
		{
			SetImage(sprite);
		}

		// オフセットやスケールは先に設定しとく
		transform.localPosition = localPosition_ + offset;
		// The scale is applied before the transition starts, so the in-animation already plays at
		// the final size.
		transform.localScale = new Vector3(scale, scale, 0);

		// アニメーション設定
		if (transition != MapTransition.None)
		{
			// 上書きアニメーション設定
			ReplaceAnimation(transitionAnimator_, "FadeIn", InTransitions[(int)transition].I);
			// 1フレーム待機
			yield return null;
			// アニメーション開始
			image_.enabled = true;
			transitionAnimator_.speed = animSpeed;
			yield return transitionAnimator_.PlayUpdate("In");
		}
		else
		{
			image_.enabled = true;
			// With no transition, the Show state is entered at its first frame and one frame is
			// waited.
			transitionAnimator_.Play("Show", 0, 0f);
			yield return null;
		}
		// Clearing both fields marks the show as done, so a later Hide lets OnHide deactivate the
		// object.
		showPending_ = false;
		transitionCoroutine_ = null;
	}

	// 非表示
	public void Hide(MapTransition transition, float animSpeed)
	{
		// Nothing happens while the image is disabled. This includes an OnShow that is still
		// waiting its frame before enabling the image, in which case that show goes on.
		if (image_.enabled)
		{
			if (transitionCoroutine_ != null)
			{
				StopCoroutine(transitionCoroutine_);
				transitionAnimator_.transform.localPosition = Vector3.zero;
				transitionAlpha_.alpha = 1.0f;
			}
			// Clearing showPending_ lets OnHide deactivate the object when it finishes.
			showPending_ = false;
			transitionCoroutine_ = OnHide(transition, animSpeed);
			StartCoroutine(transitionCoroutine_);
		}
	}

	// 非表示するコルーチン
	private IEnumerator OnHide(MapTransition transition, float animSpeed)
	{
		// アニメーション設定
		if (transition != MapTransition.None)
		{
			// 上書きアニメーション設定
			ReplaceAnimation(transitionAnimator_, "FadeOut", OutTransitions[(int)transition].I);
			// 1フレーム待機
			yield return null;
			transitionAnimator_.speed = animSpeed;
			yield return transitionAnimator_.PlayUpdate("Out");
		}
		// 再生が終わったら非表示に
		image_.enabled = false;
		// 位置を真ん中に戻しておく
		imageObject_.transform.localPosition = Vector3.zero;
		// The whole object is deactivated at the end of a hide that is not part of a show; Show
		// turns it back on first, since a coroutine cannot be started on an inactive object.
		if (!showPending_)
		{
			transitionCoroutine_ = null;
			gameObject.SetActive(false);
		}
	}

	// アニメーションを差し替える
	protected void ReplaceAnimation(Animator animator, string clipName, AnimationClip clip)
	{
		// Relies on Initialize having installed an AnimatorOverrideController; before that, the
		// cast yields null.
		var overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
		overrideController[clipName] = clip;
	}
}
