/*
 * Plays a new-character reveal. Awake builds a background animator, a character presenter placed
 * on two anchors inside that background, and a transparent full-screen tap panel. Set builds a
 * reward record for the id, starts the background entrance and ProcCoroutine, and shows the panel.
 * IsActive stays true until the character reports completion. Taps arrive through Update and
 * ClickEvent. GetNewShowDetail is a separate coroutine that shows the detail view and is gated by
 * a static flag.
 */
using UnityEngine;
using System.Collections;

public class GetNewCharacter : MonoBehaviour
{
	private MenuAnimatorObject objectBg_ = null;
	private MenuGachaAdventSingle character_ = null;
	private MenuPanelObject tap_ = null;

	/// <summary>
	/// Set makes this true and ProcCoroutine clears it once the character completes;
	/// WaitForShowAnimation yields on it.
	/// </summary>
	private bool isActive_ = false;

	readonly starling.CachedGameObject cacheBg_ = new starling.CachedGameObject("UI/Gacha/GachaPerformance/BgGetNew");

	public bool IsActive { get { return isActive_; } }

	public static bool IsEnableShowDetail { get { return isEnableShowDetail_; } set { isEnableShowDetail_ = value; } }
	static bool isEnableShowDetail_ = true;

	void Awake()
	{
		objectBg_ = new MenuAnimatorObject(transform, cacheBg_.I, "BgGetNew");

		Transform tSingleMain = objectBg_.RootObject.transform.Find("HeavenPosition/PosAdvent");
		Transform tSingleSub = objectBg_.RootObject.transform.Find("PosGachaRogo");
		character_ = new MenuGachaAdventSingle(tSingleMain, tSingleSub, gameObject);
		tap_ = new MenuPanelObject(transform, "AdventTapPanel"
		                           ,new Vector3(0.0f,0.0f,0.0f)
		                           ,new Vector2(Screen.width, Screen.height)
		                           ,new Color(0.0f,0.0f,0.0f,0.0f));

		isActive_ = false;

		// The panel starts hidden, so Update ignores input until Set shows it.
		tap_.Object.SetActive(IsActive);
	}

	void OnDestroy()
	{
		if( objectBg_ != null )
		{
			Destroy(objectBg_.RootObject);
			objectBg_ = null;
		}
		if( tap_ != null )
		{
			Destroy(tap_.Object);
			tap_ = null;
		}
	}

	void Update()
	{
		// Any key or mouse press counts as a tap, but only while the tap panel is active.
		if (Input.anyKeyDown && tap_.Object.activeSelf)
		{
			ClickEvent();
		}
	}

	public void Set(int characterId)
	{
		// The reward record is built locally with is_new true and zero stock and equipment, so the
		// presenter treats the character as newly obtained.
		Web.Reward.Yaorozu w = new Web.Reward.Yaorozu
		{
			id = characterId,
			yaorozu_stock_num = 0,
			equipment1 = 0,
			equipment2 = 0,
			is_new = true,
			convert_item = new Web.ItemInfo(),
		};
		character_.Initialize(new MenuGachaGift(w), true);
		objectBg_.Animator.In();
		StartCoroutine(ProcCoroutine());

		isActive_ = true;
		tap_.Object.SetActive(isActive_);
	}

	public IEnumerator WaitForShowAnimation( int characterId)
	{
		Set(characterId);

		yield return new WaitWhile(() => IsActive);
	}

	void ClickEvent()
	{
		// While the reveal has not reached its Show state on layer 0, a tap only fast-forwards it
		// at speed 100. A tap in Show restores normal speed, plays both exits and hides the panel,
		// so later taps are ignored.
		if (!character_.Advent.Animator.IsName(0, "Show"))
		{
			character_.Advent.Animator.PlaySpeed = 100;
		}
		else
		{
			character_.Advent.Animator.PlaySpeed = 1;
			character_.ClickAction();
			character_.Out();
			objectBg_.Animator.Out();
			tap_.Object.SetActive(false);
		}
	}

	IEnumerator ProcCoroutine()
	{
		// The character's entrance waits until the background has reached its Show state.
		yield return new WaitUntil(() => objectBg_.Animator.IsName(0, "Show"));

		character_.In();

		yield return new WaitUntil(() => character_.IsComplete());

		isActive_ = false;
	}

	/// <summary>
	/// ガチャ演出で新規入手した妖乙女の詳細表示演出
	/// </summary>
	public static IEnumerator GetNewShowDetail(Transform parent, MenuCharacterData characterData)
	{
		// When the flag is off, the coroutine ends at once and shows nothing.
		if(IsEnableShowDetail)
		{
			GameObject detailObject = new GameObject("DetailObject");
			detailObject.transform.SetParent(parent);
			detailObject.transform.localPosition = Vector3.zero;
			detailObject.transform.localScale = Vector3.one;
			MenuYaorozuDetail detail = detailObject.AddComponent<MenuYaorozuDetail>();
			detail.Initialize(MenuYaorozuDetail.Mode.Simple);
			detail.SetYaorozuData(characterData);
			detail.SetActive(true);
			// Waits for the back action, then clears the flag before hiding and destroying the
			// temporary object.
			yield return new WaitUntil(() => detail.IsBack);
			detail.ClearBackFlag();
			detail.SetActive(false);
			Destroy(detailObject);
		}
	}
}
