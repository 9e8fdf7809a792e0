/*
 * Shows which map item is in use. SetupItemSavingWindow sets the icon and name and stores the open
 * coroutine. Open runs it under MapActionExecuter when one is valid, or through its own
 * StartCoroutine otherwise. IsOpenEnd becomes true once it has run. The coroutine activates the
 * animator, plays "In", waits for a left mouse release, plays "Out" and hides the window again.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// アイテム使用中を表示
/// </summary>
public class MapActionItemSavingWindow : MonoBehaviour
{
	private IEnumerator openCoroutine_ = null;

	private ItemIcon icon_ = new ItemIcon();

	// キャッシュ
	private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
	private CachedComponentFinder<Transform> cachedItemIconPos_ = new CachedComponentFinder<Transform>("BtnPlate/Normal/ItemSpace/ItemImage");
	private CachedComponentFinder<TextMeshProUGUI> cachedItemTextName_ = new CachedComponentFinder<TextMeshProUGUI>("BtnPlate/Normal/ItemSpace/TextName");

	private Animator Animator { get { return cachedAnimator_.GetComponent(transform); } }
	private Transform ItemIconPos { get { return cachedItemIconPos_.GetComponent(transform); } }
	private TextMeshProUGUI ItemTextName { get { return cachedItemTextName_.GetComponent(transform); } }

	public bool IsOpenEnd { get { return openCoroutine_ == null; } }

	void Start()
	{
		icon_.Initialize(ItemIconPos.transform);
	}

	public void Open()
	{
		if (SingletonBehaviour<MapActionExecuter>.IsValid)
		{
			// Under the executer, OnOpen starts only while a coroutine is pending. The fallback
			// branch starts it unconditionally.
			if (IsOpenEnd == false)
			{
				//演出を管理下に置いて、PerformEvent/Workとぶつからないようにする
				SingletonBehaviour<MapActionExecuter>.Instance.ExecuteCoroutine(OnOpen());
			}
		}
		else
		{
			StartCoroutine(OnOpen());
		}
	}

	public void SetupItemSavingWindow(MapItemData useItemData)
	{
		// A null item queues nothing, so a later Open has nothing to show.
		if (useItemData == null)
			{
				return;
			}

		icon_.SetItem(ItemType.MapItem, useItemData.ItemData);
		ItemTextName.text = useItemData.Name;
		openCoroutine_ = OnOpenItemSaving();
	}

	private IEnumerator OnOpen()
	{
		// A null coroutine here only waits one frame before clearing.
		yield return openCoroutine_;
		openCoroutine_ = null;
	}

	private IEnumerator OnOpenItemSaving()
	{
		Animator.gameObject.SetActive(true);
		// One frame passes after activation before "In" plays.
		yield return null;

		yield return Animator.PlayUpdate("In");

		yield return new WaitUntil(()=> Input.GetMouseButtonUp(0));

		yield return Animator.PlayUpdate("Out");
		
		Animator.gameObject.SetActive(false);
	}
}
