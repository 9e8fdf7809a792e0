/*
 * Lays out the results of a multi-pull gacha as a ring of icons around this component and reveals
 * them one at a time. Initialize builds one MenuGachaAdventMultiComponentFactor per gift, and all
 * of them share one ResultGetCharaChangeItem. ChangeStart then runs a coroutine that expands the
 * ring, reveals each factor in order and finally shows the item-change dialog. Update tweens the
 * ring radius according to seqId_, and the coroutine waits on that same field. For a new
 * character, In() must therefore be called after IsNewAdvent turns true, or the sequence does not
 * continue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuGachaAdventMultiComponent : MonoBehaviour
{
	//==================================================================================================================
	// define:
	//==================================================================================================================
	private enum Sequence
	{
		/// <summary>
		/// None and New leave Update idle, so the ring stays where it is. Advent, In and Out each
		/// run one radius tween and switch state when their curve ends: Advent and In go to None,
		/// Out goes to New.
		/// </summary>
		None,
		Advent,
		In,
		New,
		Out,
	};

	//==================================================================================================================
	// variable:
	//==================================================================================================================
	[SerializeField] AnimationCurve adventCurve_ = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));

	/// <summary>
	/// With the default keys both tweens reach full rate at 0.25 seconds. The time of the last key
	/// decides when UpdateIn and UpdateOut stop.
	/// </summary>
	[SerializeField] AnimationCurve inCurve_ = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.25f, 1.0f));
	[SerializeField] AnimationCurve outCurve_ = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.25f, 1.0f));
	/// <summary>
	/// inRange_ is the resting ring radius once Advent has finished. outRange_ is the radius icons
	/// are pushed out to while a new character is presented.
	/// </summary>
	[SerializeField] float inRange_ = 256.0f;
	[SerializeField] float outRange_ = Screen.height;

	float keepRange_;
	float addAngle_;

    // キャラ変換アイテム
    ResultGetCharaChangeItem changeItem_ = null;
	Sequence seqId_;
	float moveTime_;
	/// <summary>
	/// Latest adventCurve_ value. In and Out scale inRange_ by it, so they tween between outRange_
	/// and wherever Advent left the ring.
	/// </summary>
	float adventRate_;
	int index_; // まだ表示してないガチャのインデックス
	bool isComplete_;

	MenuGachaGift[] gifts_;
	List<MenuGachaAdventMultiComponentFactor> factor_;

	//==================================================================================================================
	// property:
	//==================================================================================================================
	public bool IsNewAdvent { get { return (seqId_ == Sequence.New); } }
	public bool IsComplete { get { return isComplete_; } }
	/// <summary>
	/// The gift currently being revealed by ChangeCoroutine. It is null once index_ has moved past
	/// the last gift.
	/// </summary>
	public MenuGachaGift NowGift { get { return (index_ >= gifts_.Length) ? null : gifts_[index_]; } }

	//==================================================================================================================
	// function:
	//==================================================================================================================
	void Update()
	{
		// Only the three tween states do work each frame; the coroutine advances by polling the
		// seqId_ these methods set.
		switch ( seqId_ )
		{
		case Sequence.Advent: UpdateAdvent(); break;
		case Sequence.In: UpdateIn(); break;
		case Sequence.Out: UpdateOut(); break;
		default: break;
		}
	}

	//------------------------------------------------------------------------------------------------------------------
	// function public:
	//------------------------------------------------------------------------------------------------------------------
	public void Initialize(MenuGachaGift[] gifts, GameObject detailRootObject)
	{
		// Tapping for character details stays off until ChangeCoroutine finishes and turns it back
		// on.
		GetNewCharacter.IsEnableShowDetail = false;

		factor_ = new List<MenuGachaAdventMultiComponentFactor>();

		// The change-item helper is created once per component. Later Initialize calls call
		// DestroyObject on it instead of making a new one.
		if (changeItem_ == null)
        {
			changeItem_ = new ResultGetCharaChangeItem();
			changeItem_.Initialize();
		}
		else
        {
			changeItem_.DestroyObject();
        }

		for (int i = 0; i < gifts.Length; ++i)
		{
			GameObject obj = new GameObject("GachaMulti" + i);
			RectTransform rt = obj.AddComponent< RectTransform >();
			rt.SetParent(transform);
			rt.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			MenuGachaGift gift = gifts[i];
			// Counts earlier factors with the same gift Id, so the first copy of a gift gets 0,
			// the second 1, and so on.
			int count = factor_.Count((data) => { return data.Gift.Id == gift.Id; });
			MenuGachaAdventMultiComponentFactor factor = new MenuGachaAdventMultiComponentFactor(gift, rt, changeItem_, count, detailRootObject);
			// Icons stay untappable during the reveal; SetIconTapEnable turns them on at the end.
			factor.SetInteractableItemIcon(false);
			factor_.Add(factor);
		}

		moveTime_ = 0.0f;
		adventRate_ = adventCurve_.Evaluate(moveTime_);
		// Integer division spreads the icons round the circle; for example, 10 gifts give 36
		// degrees between neighbours.
		addAngle_ = 360 / factor_.Count;
		// With the default adventCurve_ the value at time 0 is 0, so every icon starts stacked at
		// the centre.
		SetPosition(inRange_ * adventRate_);
		keepRange_ = inRange_;
		index_ = 0;
		isComplete_ = false;
		gifts_ = gifts;
		// Nothing moves until ChangeStart, In or Out sets a tween state.
		seqId_ = Sequence.None;
	}
	
	public void In()
	{
		// A repeat call while already moving in is ignored, so moveTime_ is not reset mid-tween.
		if (seqId_ == Sequence.In) { return; }
		seqId_ = Sequence.In;
		moveTime_ = 0.0f;
	}

	public void Out()
	{
		if (seqId_ == Sequence.Out) { return; }
		seqId_ = Sequence.Out;
		moveTime_ = 0.0f;
	}

	public void ChangeStart()
	{
		GetNewCharacter.IsEnableShowDetail = false;
		StartCoroutine(ChangeCoroutine());
	}

	//------------------------------------------------------------------------------------------------------------------
	// function private:
	//------------------------------------------------------------------------------------------------------------------
	IEnumerator ChangeCoroutine()
	{
		GetNewCharacter.IsEnableShowDetail = false;
		// Advent grows the ring radius from 0 to inRange_. UpdateAdvent sets None when
		// adventCurve_ ends, which releases this wait.
		seqId_ = Sequence.Advent;
		yield return new WaitUntil(() => (seqId_ == Sequence.None));

		foreach (MenuGachaAdventMultiComponentFactor factor in factor_)
		{
			// For a new character the ring is first pushed out to outRange_. UpdateOut sets New at
			// the end, which releases the wait and makes IsNewAdvent true.
			if (factor.IsNew)
            {
				Out();
				yield return new WaitUntil(() => (seqId_ == Sequence.New));
            }

			// Runs the factor's own reveal animation as a nested coroutine.
			yield return factor.UpdateCoroutine();

			// After a non-new factor the state is already None. After a new one it returns to None
			// only once In() has been called and UpdateIn completes.
			yield return new WaitUntil(() => (seqId_ == Sequence.None));
			// Advancing index_ here moves NowGift to the next gift only after this one is fully
			// shown.
			index_++;
		}

        // 変換処理
        yield return changeItem_.ShowItemChangeDialog();

		// Icons become tappable only after every gift and the change dialog are done.
		factor_.ForEach(SetIconTapEnable);

		GetNewCharacter.IsEnableShowDetail = true;
		isComplete_ = true;
		yield return null;
	}

	void UpdateIn()
	{
		moveTime_ += Time.deltaTime;
		// The tween ends when moveTime_ passes the last key time of outCurve_; the final position
		// is still applied this frame.
		if (moveTime_ >= outCurve_.keys[outCurve_.length - 1].time)
		{
			seqId_ = Sequence.None;
		}

		float rate = inCurve_.Evaluate(moveTime_);
		float range = inRange_ * adventRate_;
		// Interpolates from outRange_ at rate 0 to the resting radius at rate 1. For example,
		// outRange_ 1000, resting radius 256 and rate 0.5 give 628.
		float result = (range - outRange_) * rate + outRange_;
		SetPosition(result);
	}

	void UpdateOut()
	{
		moveTime_ += Time.deltaTime;
		if (moveTime_ >= outCurve_.keys[outCurve_.length - 1].time)
		{
			seqId_ = Sequence.New;
		}

		float rate = outCurve_.Evaluate(moveTime_);
		float range = inRange_ * adventRate_;
		// Mirror of UpdateIn: rate 0 keeps the resting radius and rate 1 reaches outRange_.
		float result = (outRange_ - range) * rate + range;
		SetPosition(result);
	}

	void UpdateAdvent()
	{
		moveTime_ += Time.deltaTime;
		// Advent returns to None, not New, and that is what ChangeCoroutine waits for before the
		// first reveal.
		if (moveTime_ >= adventCurve_.keys[adventCurve_.length - 1].time)
		{
			seqId_ = Sequence.None;
		}

		adventRate_ = adventCurve_.Evaluate(moveTime_);
		float result = inRange_ * adventRate_;
		SetPosition(result);
	}

	void SetPosition(float range)
	{
		// Starts at 90 degrees, straight up, and steps clockwise by addAngle_. With 4 icons and
		// range 256 they land at (0,256), (256,0), (0,-256) and (-256,0).
		float angle = 90.0f;
		Vector3 velo = new Vector3(range, 0.0f, 0.0f);
		for (int i = 0; i < factor_.Count; ++i)
		{
			factor_[i].SetPosition(Quaternion.Euler(0.0f, 0.0f, angle) * velo);
			angle -= addAngle_;
		}
	}

	void SetIconTapEnable(MenuGachaAdventMultiComponentFactor factor)
    {
		// Lifts the raycast block on the icon, which the factor only changes for new characters,
		// and enables its button.
		factor.SetBlockRaycastPosItemIcon(false);
		factor.SetInteractableItemIcon(true);
	}

	public bool IsShowYaorozuDetail()
    {
		// True while any icon in the ring has a character detail open.
		return factor_.Exists((item) => { return item.IsShowYaorozuDetail(); });
	}
}
