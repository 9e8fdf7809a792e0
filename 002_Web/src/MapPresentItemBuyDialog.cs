/*
 * Asks the player to confirm buying a present item with spirit balls. Open fills in the item, the
 * price text and the current balance, raises a tap guard request, plays the window in and waits
 * for Apply or Cancel. It then animates the window out and writes the answer into result. The
 * button listeners added in Start only store the answer in dialogResult_, which the Open coroutine
 * polls.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapPresentItemBuyDialog : MonoBehaviour
{
	private CachedComponentFinder<Transform> cachedWindow_ = new CachedComponentFinder<Transform>("ActionPointWindowAdditionalItem");

	private CachedComponentFinder<Animator> cachedWindowAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

	private CachedComponentFinder<Button> cachedApplyButton_ = new CachedComponentFinder<Button>("FooterSpace/BtnSpace/LayoutItem/BtnApply");

	private CachedComponentFinder<ExButton> cachedCancelButton_ = new CachedComponentFinder<ExButton>("FooterSpace/BtnSpace/LayoutItem/BtnCancel");

	private CachedComponentFinder<Transform> cachedPresentIcon_ = new CachedComponentFinder<Transform>("ContentSpace/PosItemIcon");

	private CachedComponentFinder<TextMeshProUGUI> cachedPresentItemName_ = new CachedComponentFinder<TextMeshProUGUI>("ContentSpace/TextItemName");

	private CachedComponentFinder<TextMeshProUGUI> cachedMessage_ = new CachedComponentFinder<TextMeshProUGUI>("ContentSpace/Text");

	private CachedComponentFinder<TextMeshProUGUI> cachedSpiritBallNum_ = new CachedComponentFinder<TextMeshProUGUI>("SpiritBall/TextVal");

	private ItemIcon icon_ = new ItemIcon();

	[SerializeField]
	private Tapguard tapguard_;

	/// <summary>
	/// Null means no answer yet; true means Apply and false means Cancel.
	/// </summary>
	private bool? dialogResult_;

	private Transform Window => cachedWindow_.GetComponent(base.transform);

	private Animator WindowAnimator => cachedWindowAnimator_.GetComponent(Window);

	public Button ApplyButton => cachedApplyButton_.GetComponent(Window);

	private ExButton CancelButton => cachedCancelButton_.GetComponent(Window);

	private Transform Icon => cachedPresentIcon_.GetComponent(Window);

	private TextMeshProUGUI Name => cachedPresentItemName_.GetComponent(Window);

	private TextMeshProUGUI Message => cachedMessage_.GetComponent(Window);

	private TextMeshProUGUI SpiritBallNum => cachedSpiritBallNum_.GetComponent(Window);

	private void Start()
	{
		ApplyButton.onClick.AddListener(delegate
		{
			OnClick(isYes: true);
		});
		CancelButton.onClick.AddListener(delegate
		{
			OnClick(isYes: false);
		});
		icon_.Initialize(Icon);
	}

	private void OnClick(bool isYes)
	{
		dialogResult_ = isYes;
	}

	public IEnumerator Open(int presentItemId, Ref<bool> result)
	{
		SetUp(presentItemId);
		// The tap guard request taken here is released right after the answer, before the Out
		// animation.
		tapguard_.AddRequest();
		// Reset so that an answer from an earlier opening does not end the wait at once.
		dialogResult_ = null;
		Window.gameObject.SetActive(true);
		yield return WindowAnimator.PlayUpdate("In");
		yield return new WaitWhile(() => !dialogResult_.HasValue);
		tapguard_.SubRequest();
		yield return WindowAnimator.PlayUpdate("Out");
		Window.gameObject.SetActive(false);
		// Written only after the window is hidden, so the caller receives the answer once the
		// dialog is gone.
		result.Set(dialogResult_.Value);
	}

	private void SetUp(int presentItemId)
	{
		PresentItemData presentItemData = PresentItemData.Load(presentItemId, 0);
		Name.text = presentItemData.Name;
		icon_.SetItem(ItemType.PresentItem, presentItemData);
		MapData mapData = SingletonBehaviour<MapBody>.Instance.MapData;
		// The message is formatted with the required spirit-ball cost and the number of items on
		// sale.
		Message.text = MixedTextMasterData.GetValue("APCommunicationSalePresentItemDialogMsg").Formats(mapData.NeedSalePresentItemSpiritBallNum, mapData.SalePresentItemNum);
		SpiritBallNum.text = LoadUserData.Player.AllSpiritBall.ToString();
		// Apply is enabled only when the total balance covers the cost. For example, a cost of 10
		// with 9 balls leaves only Cancel usable.
		ApplyButton.interactable = LoadUserData.Player.AllSpiritBall >= SingletonBehaviour<MapBody>.Instance.MapData.NeedSalePresentItemSpiritBallNum;
	}
}
