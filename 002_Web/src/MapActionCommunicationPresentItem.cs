/*
 * Drives one present-item button in a communication action. SetItem fills in the displayed item
 * and the ids used later, and a click runs OnItemClick as a coroutine through UniRx. A success
 * item with no stock is only bought on click, through a purchase dialog and a server request.
 * Otherwise the click presents the item to the server, removes one from the local stock and passes
 * the result to useItemResult_.
 */
using System;
using System.Collections;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MapActionCommunicationPresentItem {
	/// <summary>
	/// Carries the parsed reaction type and the first likability reward from the server response to
	/// the caller.
	/// </summary>
	public class LikabilityReward {
		public CommunicationReactionType type_;
		public Web.Reward.Likability likability_;
	}

	Action<LikabilityReward> useItemResult_;
	Transform transform_;
	MapPresentItemBuyDialog itemBuyDialog_;

	int actionPointId_;
	int communicationMasterId_;
	int presentItemId_;
	bool isSuccessItem_;

	CachedComponentFinder <Button> cachedButton_ = new CachedComponentFinder<Button>("BtnCancel");
	Button Button { get { return cachedButton_.GetComponent(transform_); } }

	CachedComponentFinder<Transform> cachedItemIconTransform_ = new CachedComponentFinder<Transform>("BtnCancel/Add/PosItemStackIcon/ItemStackIcon/PosGetItemIcon/ItemIcon");
	Transform ItemIconTransform { get { return cachedItemIconTransform_.GetComponent(transform_); } }

	CachedComponentFinder<Image> cachedIcon_ = new CachedComponentFinder<Image>("BtnCancel/Add/PosItemStackIcon/ItemStackIcon/PosGetItemIcon/ItemIcon/Normal/IconMask/Icon");
	Image Icon { get { return cachedIcon_.GetComponent(transform_); } }

	CachedComponentFinder<TextMeshProUGUI> cachedName_ = new CachedComponentFinder<TextMeshProUGUI>("BtnCancel/Normal/Text");
	TextMeshProUGUI Name { get { return cachedName_.GetComponent(transform_); } }

	CachedComponentFinder<TextMeshProUGUI> cachedItemNum_ = new CachedComponentFinder<TextMeshProUGUI>("BtnCancel/Add/PosItemStackIcon/ItemStackIcon/Count");
	TextMeshProUGUI ItemNum { get { return cachedItemNum_.GetComponent(transform_); } }

	public MapActionCommunicationPresentItem(Transform transform,MapPresentItemBuyDialog dialog, bool isSuccessItem, Action<LikabilityReward> useItemResult) {
		transform_ = transform;
		itemBuyDialog_ = dialog;
		isSuccessItem_ = isSuccessItem;
		// The listener is added once here and reads the fields at click time, so each later
		// SetItem call changes what this button sends.
		Button.onClick.AddListener(() => {
			Observable.FromCoroutine(_ => OnItemClick()).Subscribe();
		});

		useItemResult_ = useItemResult;
	}

	private IEnumerator OnItemClick() {
		// An invalid present id does nothing; SetItem also hides the button for such ids.
		if (!UniqueMasterData.IsValidId(presentItemId_)) {
			yield break;
		}

		// Stock is read fresh on each click. A success item with zero or less stock takes the
		// purchase branch, and a bought item is not presented until a later click.
		int presentItemCount = LoadUserData.User.PresentItemList.GetStockNum(presentItemId_);
		//購入可能成功アイテム
		if (isSuccessItem_ && presentItemCount <= 0) {
			//購入ダイアログ生成
			//プレゼントに使うアイテムの購入
			Ref<bool> buyResult = new Ref<bool>();
			yield return itemBuyDialog_.Open(presentItemId_, buyResult);
			// Declining the dialog, or a failed buy request below, stops here with nothing changed
			// locally.
			if (!buyResult.Get()) {
				yield break;
			}
			Web.RequestQuestActionBuyCommunicationPresentItem buyRequest = new Web.RequestQuestActionBuyCommunicationPresentItem() {
				quest_master_id = MapBody.GetQuestID(),
				action_point_master_id = actionPointId_,
				action_communication_master_id = communicationMasterId_
			};
			QuestWebOperator<Web.ResponseQuestActionBuyCommunicationPresentItem> buyWebOperator = new QuestWebOperator<Web.ResponseQuestActionBuyCommunicationPresentItem>(buyRequest, QuestWebOperatorErrorFollow.Close);
			yield return buyWebOperator;

			if (buyWebOperator.Error) {
				yield break;
			}
			Web.ResponseQuestActionBuyCommunicationPresentItem buyResponse = buyWebOperator.Success;
			// Subtracts the spirit ball cost by adding its negation (a cost of 30 adds -30), then
			// applies the rewards before the stock is read again for the label.
			MapBody.GetGameData().AddItem(ItemType.SpiritBall, 0, -buyResponse.spirit_ball_cost, 0, 0, null);
			MapBody.GetGameData().AddItems(buyResponse.rewards, true);

			//所持数を取得
			presentItemCount = LoadUserData.User.PresentItemList.GetStockNum(presentItemId_);
			ItemNum.text = presentItemCount.ToString();

			//アイテムを得たダイアログの表示
			MapActionHud.Instance.SetGetItemWindow(buyResponse.rewards);
			MapActionHud.Instance.OpenGetItemWindow();
			// Click handling ends only after the get-item window closes.
			yield return new WaitWhile(() => MapActionHud.Instance.IsGetItemOpen);
			yield break;
		}

		// int.MaxValue is sent as the key code when the map has no cache.
		int keycode = int.MaxValue;
		if (MapBody.Instance.Cache != null) {
			keycode = MapBody.Instance.Cache.GetActionKeyCode();
		}

		//アイテムを所持している場合
		Web.RequestQuestActionCommunication request = new Web.RequestQuestActionCommunication() {
			quest_id = MapBody.GetQuestID(),
			action_point_id = actionPointId_,
			action_communication_master_id = communicationMasterId_,
			action_point_keycode = keycode,
			communication_present_master_id = presentItemId_
		};
		QuestWebOperator<Web.ResponseQuestActionCommunication> webOperator = new QuestWebOperator<Web.ResponseQuestActionCommunication>(request, QuestWebOperatorErrorFollow.Close);
		yield return webOperator;

		if (webOperator.Error) {
			yield break;
		}
		Web.ResponseQuestActionCommunication response = webOperator.Success;
		// After a successful response, one unit of the item is removed locally and the rewards are
		// applied.
		MapBody.GetGameData().AddItem(ItemType.PresentItem,presentItemId_, -1, 0, 0, null);
		MapBody.GetGameData().AddItems(response.rewards, true);
		CommunicationReactionType type = EnumEx.Parse<CommunicationReactionType>(response.communication_result, false);

		// Only the first likability entry of the rewards is passed on.
		useItemResult_(new LikabilityReward() {
			likability_ = response.rewards.likabilities[0],
			type_ = type
		});
	}

    /// <summary>
    /// アイテム情報をセット
    /// </summary>
    /// <param name="actionPointId">アクション地点ポイントID</param>
    /// <param name="communicationMasterId">会話マスターID</param>
    /// <param name="presentItemId">プレゼントアイテムID</param>
    public void SetItem(int actionPointId, int communicationMasterId, int presentItemId) {
		actionPointId_ = actionPointId;
		communicationMasterId_ = communicationMasterId;
		presentItemId_ = presentItemId;
		// The ids are stored before the validity check, so an invalid id still replaces the
		// previous one and hides the button.
		if (!UniqueMasterData.IsValidId(presentItemId_)) {
			transform_.gameObject.SetActive(false);
			return;
		}
		transform_.gameObject.SetActive(true);
		PresentItemMasterData data = PresentItemMasterData.Load(presentItemId_);
		int stockNum = LoadUserData.User.PresentItemList.GetDisplayStockNum(presentItemId_);
		Name.text = data.name_;
		//購入可能成功アイテムならアイテム所持数を表示
		if (isSuccessItem_) {
			// The count label is written only for success items; other items keep whatever the
			// label already shows.
			ItemNum.text = stockNum.ToString();
		}
		Icon.sprite = ItemIconUtility.LoadPresentItemSprite(data.iconName_);
		// Marks the icon itself as non-interactable; the click listener sits on the enclosing
		// button.
		ItemIconUtility.SetInteractableWithoutDisabled(ItemIconTransform, false);
	}
}
