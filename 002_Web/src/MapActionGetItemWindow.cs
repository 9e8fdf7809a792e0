/*
 * Shows the result of a map action. SetItem, SetFailed and SetMimic only store a coroutine in
 * openCoroutine_. Open then runs it, either under MapActionExecuter or through this component's
 * own StartCoroutine. IsOpenEnd turns true once OnOpen has finished running it. For a character
 * drop that isn't new, SetupGetCharaPerformance picks the grow-limit or change-item performance
 * and stores its coroutine in getCharaPerform_. That coroutine runs alongside, and OnOpenGetItem
 * waits for it to finish before accepting the dismissing click.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// 取得アイテムを表示
/// </summary>
public class MapActionGetItemWindow : MonoBehaviour
{
	/// <summary>
	/// Assigned by the Set* methods and cleared by OnOpen, so null means nothing is pending.
	/// </summary>
	private IEnumerator openCoroutine_ = null;
	/// <summary>
	/// Cleared by GetCharaPerformance when the performance ends, which releases the wait in
	/// OnOpenGetItem.
	/// </summary>
	private IEnumerator getCharaPerform_ = null;

	/// <summary>
	/// The performance chosen for the current drop, or null when none applies.
	/// </summary>
	private MapActionGetCharaPerform getChara_ = null;

	private ItemIcon icon_ = new ItemIcon();
	private MapActionGetCharaChangeItem changeItem_ = new MapActionGetCharaChangeItem();
	private MapActionGetCharaGrowLimit growLimit_ = new MapActionGetCharaGrowLimit();

	// キャッシュ
	private CachedComponentFinder<Transform> cachedWindow_ = new CachedComponentFinder<Transform>("ActionPointWindowGetItem");
	private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
	private CachedComponentFinder<Transform> cachedItemIconPos_ = new CachedComponentFinder<Transform>("BtnPlate/Normal/ItemSpace/PosIcon");
	private CachedComponentFinder<TextMeshProUGUI> cachedItemName_ = new CachedComponentFinder<TextMeshProUGUI>("BtnPlate/Normal/ItemSpace/TextSpace/ItemGroup/TextName");
	private CachedComponentFinder<TextMeshProUGUI> cachedItemNum_ = new CachedComponentFinder<TextMeshProUGUI>("BtnPlate/Normal/ItemSpace/TextSpace/ItemGroup/TextCount");
	private CachedComponentFinder<TextMeshProUGUI> cachedItemChangeMsg_ = new CachedComponentFinder<TextMeshProUGUI>("BtnPlate/Normal/ItemSpace/TextItemChange");
	private CachedComponentFinder<TextMeshProUGUI> cachedBonusItemNum_ = new CachedComponentFinder<TextMeshProUGUI>("BtnPlate/Normal/ItemSpace/BonusText");
	private CachedComponentFinder<TextMeshProUGUI> cachedItemAddOrSubText_= new CachedComponentFinder<TextMeshProUGUI>("BtnPlate/Normal/ItemSpace/TextSpace/TextLabel");

	/// <summary>
	/// Every other finder below searches under this window transform.
	/// </summary>
	private Transform Window { get { return cachedWindow_.GetComponent(transform); } }
	private Animator Animator { get { return cachedAnimator_.GetComponent(Window); } }
	private Transform ItemIconPos { get { return cachedItemIconPos_.GetComponent(Window); } }
	private TextMeshProUGUI ItemName { get { return cachedItemName_.GetComponent(Window); } }
	private TextMeshProUGUI ItemNum { get { return cachedItemNum_.GetComponent(Window); } }
	private TextMeshProUGUI ItemChangeMsg { get { return cachedItemChangeMsg_.GetComponent(Window); } }
	private TextMeshProUGUI BonusItemNum { get { return cachedBonusItemNum_.GetComponent(Window); } }
	private TextMeshProUGUI ItemAddOrSubText { get { return cachedItemAddOrSubText_.GetComponent(Window); } }

	public MapActionGetCharaPerform GetCharaPerform { get { return getChara_; } }

	public bool IsOpenEnd { get { return openCoroutine_ == null; } }

	void Start()
	{
		// Both performances are rooted under the icon position and start hidden until a drop needs
		// one.
		icon_.Initialize(ItemIconPos.transform);
		changeItem_.Initialize(ItemIconPos, ItemName, ItemNum, ItemAddOrSubText);
		changeItem_.SetActive(false);
		growLimit_.Initialize(ItemIconPos, Animator);
		growLimit_.SetActive(false);
	}

	public void Open()
	{
		if (SingletonBehaviour<MapActionExecuter>.IsValid)
		{
			// Under the executer, the coroutines start only while something is pending. The
			// fallback branch starts them unconditionally.
			if (IsOpenEnd == false)
			{
				//演出を管理下に置いて、PerformEvent/Workとぶつからないようにする
				SingletonBehaviour<MapActionExecuter>.Instance.ExecuteCoroutine(GetCharaPerformance());
				SingletonBehaviour<MapActionExecuter>.Instance.ExecuteCoroutine(OnOpen());
			}
		}
		else
		{
			StartCoroutine(GetCharaPerformance());
			StartCoroutine(OnOpen());
		}
	}

	private IEnumerator OnOpen()
	{
		// Yielding a stored IEnumerator runs it as a nested coroutine. A null one just waits one
		// frame.
		yield return openCoroutine_;
		openCoroutine_ = null;
	}

	private IEnumerator OnOpenGetItem(bool isRare)
	{
		Animator.gameObject.SetActive(true);
		AudioManager.PlaySe(isRare ? Se.SDropitemR : Se.SDropitem);
		yield return null;

		yield return Animator.PlayUpdate("In");

		if (getCharaPerform_ != null)
		{
			// The dismissing click is accepted only after the character performance has finished.
			yield return new WaitWhile(() => getCharaPerform_ != null);
		}

		yield return new WaitUntil(() => Input.GetMouseButtonUp(0));

		AudioManager.PlaySe(Se.SClick);

		yield return Animator.PlayUpdate("Out");

		// Every optional part is hidden so the next drop starts from a clean state.
		ItemChangeMsg.gameObject.SetActive(false);
		changeItem_.SetActive(false);
		growLimit_.SetActive(false);
		Animator.gameObject.SetActive(false);
	}

	private IEnumerator OnFailed(string failedMessageTextId, bool isBreak)
	{
		if (isBreak)
			AudioManager.PlaySe(Se.STreasurefailure);
		yield return SingletonBehaviour<TopDialogManager>.Instance.ShowSimple(MixedTextMasterData.GetValue(failedMessageTextId));
	}

	public void SetFailed(string failedMessageTextId, bool isBreak)
	{
		// An empty or null id queues nothing, leaving openCoroutine_ unchanged.
		if (!string.IsNullOrEmpty(failedMessageTextId))
		{
			openCoroutine_ = OnFailed(failedMessageTextId, isBreak);
		}
	}

	public void SetMimic(int actionPointId, int actionId, int enemyGroupId)
	{
		// int.MaxValue is passed when the map has no cache.
		int actionKeyCode = SingletonBehaviour<MapBody>.Instance.Cache != null ? SingletonBehaviour<MapBody>.Instance.Cache.GetActionKeyCode() : int.MaxValue;
		openCoroutine_ = MapBattle.OnBattle(actionPointId, actionId, actionKeyCode, enemyGroupId);
	}

	public void SetItem(Web.Reward reward)
	{
		var list = reward.ToDropItemList(true);
		// Only the first drop of the reward is shown.
		var dropItem = list.Count > 0 ? list[0] : null;
		SetItem(dropItem);
	}

	public void SetItem(DropItemData dropItem)
	{
		if (dropItem == null)
			return;

		var item = ItemData.LoadItem(dropItem.Type, dropItem.Id);
		if (item == null)
			return;
		
		// Performances reparent the shared icon into their own slots, so it is moved back before
		// reuse.
		if (icon_.LastSelectIcon != null)
			icon_.LastSelectIcon.transform.SetParent(ItemIconPos);

		icon_.SetItem(dropItem.Type, item);
		ItemName.text = item.Name;
		// The count shows the magnitude, and the sign picks the gained or released label.
		ItemNum.text = Mathf.Abs(dropItem.Num).ToString();
		if (dropItem.Num >= 0)
		{
			ItemAddOrSubText.text = MixedTextMasterData.GetValue("MapDialogItemGet");
		}
		else
		{
			ItemAddOrSubText.text = MixedTextMasterData.GetValue("MapDialogItemRelease");
		}

		GraceDialogParameter param = GraceDialogParameter.Load();
		// A bonus shows the bonus label and switches the count to the bonus gradient.
		if (dropItem.ItemBonusDetail.IsNullOrEmpty() == false)
		{
			BonusItemNum.enabled = true;
			BonusItemNum.text = MixedTextMasterData.GetValue("MenuGetItemBounus");
			ItemNum.enableVertexGradient = true;
			ItemNum.colorGradient = param.GetValueTextGradationGetItem(true);
		}
		else
		{
			ItemNum.enableVertexGradient = false;
			BonusItemNum.enabled = false;
			ItemNum.colorGradient = param.GetValueTextGradationGetItem(false);
		}

		bool isRare = IsItemRare(dropItem.Type, item);

		openCoroutine_ = OnOpenGetItem(isRare);
		SetupGetCharaPerformance(dropItem);
	}

	private bool IsItemRare(ItemType itemType, ItemData item)
	{
		switch (itemType)
		{
			case ItemType.Yaorozu:
			case ItemType.Equip:
				// Characters and equipment count as rare at rarity 3 or above. War tickets and
				// lottery cards are always rare, and every other type never is.
				if((int)item.Rarity >= 3)
				{
					return true;
				}
				break;
			case ItemType.WarTicket:
			case ItemType.LotteryCard:
				return true;
		}

		return false;
	}

	private IEnumerator GetCharaPerformance()
	{
		yield return getCharaPerform_;
		getCharaPerform_ = null;
	}

	private void SetupGetCharaPerformance(DropItemData itemData)
	{
		// Cleared on every drop so a previous performance can't carry over.
		getCharaPerform_ = null;
		getChara_ = null;

		//キャラ以外、キャラが作成された場合
		if (itemData.Type != ItemType.Yaorozu) return;
		// Non-character drops and newly obtained characters get no performance.
		if (itemData.IsNewYaorozu) return;
		//変化なし
		if (Web.ItemInfoEx.IsNullOrInvalid(itemData.ConvertItem))
		{
			growLimit_.Setup(icon_);
			getCharaPerform_ = growLimit_.ChangeItem();
			getChara_ = growLimit_;
			return;
		}

		// The change message is shown only for this branch and is hidden again at the end of
		// OnOpenGetItem.
		ItemChangeMsg.gameObject.SetActive(true);
		changeItem_.Setup(icon_, itemData.ConvertItem);
		getCharaPerform_ = changeItem_.ChangeItem();
		getChara_ = changeItem_;
	}
}
