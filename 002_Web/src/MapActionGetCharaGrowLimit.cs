/*
 * Plays the growth-limit-raised performance for a character. Setup parents the selected icon under
 * this performance's slot. ChangeItem waits for the enclosing window to reach "Show", then
 * activates, plays a flash sound and waits for its own animation to end.
 */
using System.Collections;
using UnityEngine;

// キャラ育成上限解放
public class MapActionGetCharaGrowLimit : MapActionGetCharaPerform
{
	private Transform posIcon_;
	private Animator inOutAnim_;

	public void Initialize(Transform parent, Animator inOutAnim)
	{
		var root = base.Initialize(parent, "CharaLvmaximumUp");
		posIcon_ = root.Find("PosCharaIcon");
		inOutAnim_ = inOutAnim;
	}

	public override IEnumerator ChangeItem()
	{
		// This waits on the enclosing window's animator passed to Initialize, not on this
		// performance's own animator.
		yield return new WaitUntil(()=> inOutAnim_.GetCurrentAnimatorStateInfo(0).IsName("Show"));
		SetActive(true);
		AudioManager.PlaySe(Se.SFlash);

		if (GetAnimateState(0).normalizedTime < 1.0f)
		{
			yield return new WaitWhile(()=> GetAnimateState(0).normalizedTime < 1.0f);
		}
	}

	public void Setup(ItemIcon itemIcon)
	{
		itemIcon.LastSelectIcon.transform.SetParent(posIcon_);
	}
}
