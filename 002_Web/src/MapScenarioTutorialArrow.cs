/*
 * Manages several tutorial arrows at once, keyed by an int index. Each arrow is an instance of the
 * arrow prefab inside its own holder object. Show and Hide hand a coroutine for that index to
 * CoroutineProxy.StartAnyway. Show places the holder and, once the animator is initialized, fires
 * the trigger for the arrow type. Hide plays End to Hide and then deactivates the arrow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using starling;

// 特殊チュートリアルの矢印を管理するクラス
// 同時に複数の矢印を出すため、IDで管理する
// だからといって配置数はお察し
public class MapScenarioTutorialArrow : MonoBehaviour
{
	/// <summary>
	/// Indexed by TutorialArrowType cast to int, so the order must match the enum.
	/// </summary>
	private readonly string[] AnimatorTriggers = new[]
	{
		"OnlyArrow",
		"Tap",
		"LongTap"
	};
	private readonly CachedGameObject arrowPrefab_ = new CachedGameObject("UI/Tutorial/Arrow");
	private Dictionary<int, Animator> arrowList_ = new Dictionary<int, Animator>();

	// 矢印などを表示する際は、前述のとおりCoroutineProxyを使ってコルーチン管理
	class CoroutineProxy : MonoBehaviourCoroutineProxy<int>
	{
		/// <summary>
		/// Compares index keys by value for the proxy's per-index coroutine bookkeeping.
		/// </summary>
		public override bool Equals(int x, int y)
		{
			return x == y;
		}
		public override int GetHashCode(int obj)
		{
			return obj;
		}
	}
	private CachedComponentFinder<CoroutineProxy> cachedProxy_ = new CachedComponentFinder<CoroutineProxy>();
	/// <summary>
	/// The proxy component is added to this object on first use if it is not already there.
	/// </summary>
	private CoroutineProxy Proxy { get { return cachedProxy_.GetOrAddComponent(transform); } }

	// 表示する
	public void Show(int index, TutorialArrowType type, Vector2 offset)
	{
		Proxy.StartAnyway(index, WaitForShowArrow(index, type, offset));
	}
	private IEnumerator WaitForShowArrow(int index, TutorialArrowType type, Vector2 offset)
	{
		var animator = GetOrAddAnimator(index);
		animator.gameObject.SetActive(true);
		// The offset moves the holder rather than the arrow, so the arrow's own animated position
		// stays under its Animator.
		animator.transform.parent.SetLocalPos2D(offset);
		if (!animator.isInitialized)
		{
			yield return new WaitUntil(() => animator.isInitialized);
		}
		// The trigger is only set after initialization, since before that the Animator is waited
		// on rather than driven.
		animator.SetTrigger(AnimatorTriggers[(int)type]);
	}

	// 非表示にする
	public void Hide(int index)
	{
		Proxy.StartAnyway(index, WaitForHideArrow(GetOrAddAnimator(index)));
	}
	private IEnumerator WaitForHideArrow(Animator animator)
	{
		// Hide is a no-op for an arrow that is inactive or already hidden; an arrow not yet
		// initialized is waited for. Hide on an unknown index still creates one.
		if (!animator.gameObject.activeSelf)
		{
			yield break;
		}
		yield return new WaitUntil(() => animator.isInitialized);
		if (animator.IsState("Hide"))
		{
			yield break;
		}
		yield return animator.PlayUpdate("End", "Hide");
		animator.gameObject.SetActive(false);
	}

	// まだ生成ない場合は生成して返す、あればそれを返す
	private Animator GetOrAddAnimator(int index)
	{
		if (arrowList_.ContainsKey(index))
		{
			return arrowList_[index];
		}
		// Each index gets its own holder object; entries are never removed from arrowList_, so an
		// index keeps its arrow for the life of this object.
		var inner = new GameObject("TutorialArrow");
		inner.transform.SetParent(transform, false);

		var arrow = Instantiate(arrowPrefab_.I, inner.transform, false);
		var animator = arrow.GetComponent<Animator>();
		arrowList_.Add(index, animator);

		return animator;
	}
}
