/*
 * Plays full-screen effects chosen by MapScreenEffect through a delegate table built in Start.
 * BlackOut and WhiteOut fade an overlay in and leave it up. FadeIn later fades out the overlay
 * named by prevEffect_, which Play records after each effect completes. Flash plays a one-shot
 * overlay, and Shake moves the field camera frame by frame along positions from MapShakeOrbit.
 */
using UnityEngine;
using System.Collections;

public class MapScenarioScreenEffect : MonoBehaviour
{
	[SerializeField]
	private Camera fieldCamera_;
	[SerializeField]
	private MapShakeOrbit shakeOrbit_;
	private MapScreenEffect prevEffect_;
	private delegate IEnumerator AnimationFunc(float animSpeed);
	private AnimationFunc[] funcTbl_;
	private CachedComponentFinder<Animator> cachedBlackFade_ = new CachedComponentFinder<Animator>("BlackInOut");
	private CachedComponentFinder<Animator> cachedWhiteFade_ = new CachedComponentFinder<Animator>("WhiteInOut");
	private CachedComponentFinder<Animator> cachedFlash_ = new CachedComponentFinder<Animator>("Flash");
	private CachedComponentFinder<UnityEngine.UI.Image> cachedFlashImage_ = new CachedComponentFinder<UnityEngine.UI.Image>("Flash/Plate");

	private Animator CachedBlackFade { get { return cachedBlackFade_.GetComponent(transform); } }
	private Animator CachedWhiteFade { get { return cachedWhiteFade_.GetComponent(transform); } }
	private Animator CachedFlash { get { return cachedFlash_.GetComponent(transform); } }
	private UnityEngine.UI.Image CachedFlashImage { get { return cachedFlashImage_.GetComponent(transform); } }

	// 初回起動時に1度通る
	private void Start()
	{
		// Play indexes this table with MapScreenEffect cast to int, so the entry order must match
		// the enum values.
		funcTbl_ = new[]
		{
			new AnimationFunc(FadeIn),
			new AnimationFunc(BlackOut),
			new AnimationFunc(WhiteOut),
			new AnimationFunc(Flash),
			new AnimationFunc(Shake)
		};
		// 初回起動時は全部非表示に
		CachedFlashImage.enabled = false;
		// All overlays start inactive; each effect activates the one it needs.
		CachedBlackFade.gameObject.SetActive(false);
		CachedWhiteFade.gameObject.SetActive(false);
		CachedFlash.gameObject.SetActive(false);
	}

	// エフェクトを開始する
	public IEnumerator Play(MapScreenEffect effect, float animSpeed)
	{
		yield return funcTbl_[(int)effect](animSpeed);
		// prevEffect_ is recorded only after the effect completes, so the next FadeIn knows which
		// overlay is up.
		prevEffect_ = effect;
	}

	// フェードを解除
	private IEnumerator FadeIn(float animSpeed)
	{
		Animator fadeAnimator = null;
		// Only the immediately previous effect counts. For example, BlackOut followed by Shake and
		// then FadeIn finds Shake here, so no overlay is faded out.
		switch (prevEffect_)
		{
			case MapScreenEffect.BlackOut:
				fadeAnimator = CachedBlackFade;
				break;
			case MapScreenEffect.WhiteOut:
				fadeAnimator = CachedWhiteFade;
				break;
		}
		if (fadeAnimator != null)
		{
			fadeAnimator.gameObject.SetActive(true);
			fadeAnimator.speed = animSpeed;
			yield return fadeAnimator.PlayUpdate("Out");
			fadeAnimator.gameObject.SetActive(false);
		}
	}

	// 黒
	private IEnumerator BlackOut(float animSpeed)
	{
		CachedBlackFade.gameObject.SetActive(true);
		CachedBlackFade.speed = animSpeed;
		yield return CachedBlackFade.PlayUpdate("In");
	}

	// 白
	private IEnumerator WhiteOut(float animSpeed)
	{
		CachedWhiteFade.gameObject.SetActive(true);
		CachedWhiteFade.speed = animSpeed;
		yield return CachedWhiteFade.PlayUpdate("In");
	}

	// フラッシュ
	private IEnumerator Flash(float animSpeed)
	{
		CachedFlashImage.enabled = true;
		CachedFlash.gameObject.SetActive(true);
		CachedFlash.speed = animSpeed;
		CachedFlash.Play("State", 0, 0);
		yield return null;
		// One frame is waited first so the restarted state is current; the wait then ends when its
		// normalized time reaches 1.0, after one full play.
		yield return new WaitUntil(() => CachedFlash.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);
		CachedFlashImage.enabled = false;
		CachedFlash.gameObject.SetActive(false);
	}

	// シェイク
	private IEnumerator Shake(float animSpeed)
	{
		shakeOrbit_.ShakeSpeed = animSpeed;
		// Each yielded position is applied for one frame, and only x and y are replaced, so the
		// camera keeps its z.
		foreach (var pos in shakeOrbit_.Calculate())
		{
			var cameraPos = fieldCamera_.transform.position;
			cameraPos.x = pos.x;
			cameraPos.y = pos.y;
			fieldCamera_.transform.position = cameraPos;
			yield return null;
		}
	}
}
