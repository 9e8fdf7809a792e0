/*
 * Base for the performances where a character turns into something else. It keeps a named root
 * object and that object's Animator, both found by Initialize. Subclasses must call Initialize
 * before any other member, because those members dereference the cached fields. ChangeItem is the
 * coroutine each subclass plays.
 */
using System.Collections;
using UnityEngine;

// キャラから変化する演出
public abstract class MapActionGetCharaPerform
{
	private GameObject rootObject_;
	private Animator animator_;

	protected MapActionGetCharaPerform()
	{

	}

	public abstract IEnumerator ChangeItem();

	public bool IsActive { get { return rootObject_.activeSelf; } }

	protected Transform Initialize(Transform parent, string rootName)
	{
		var root = parent.Find(rootName);
		rootObject_ = root.gameObject;
		animator_ = rootObject_.GetComponent<Animator>();
		return root;
	}

	public void SetActive(bool isActive)
	{
		rootObject_.SetActive(isActive);
	}

	public void SetAnimateTrigger(string name)
	{
		animator_.SetTrigger(name);
	}

	public AnimatorStateInfo GetAnimateState(int layer)
	{
		return animator_.GetCurrentAnimatorStateInfo(layer);
	}
}
