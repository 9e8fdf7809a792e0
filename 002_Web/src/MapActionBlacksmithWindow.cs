/*
 * Runs the blacksmith reinforcement window as a state machine. Open builds the sub-panels, then
 * repeatedly runs the coroutine for the current Sequence from sequenceFuncTbl_ until a step sets
 * End. Each step shows its panel and waits on buttonResult_, which the apply and cancel listeners
 * set, or on panel flags, then picks the next Sequence. The flow goes from equipment selection to
 * confirmation, to optional material selection and back, and on to the server request and result
 * effect. SetUp supplies the action point ids used in the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using starling;

public class MapActionBlacksmithWindow : MonoBehaviour {
	/// <summary>
	/// Values are used as indices into sequenceFuncTbl_, so their order must match the table built
	/// in Start; End maps to a null entry.
	/// </summary>
	enum Sequence {
		EquipSelect,	// 装備選択
		EquipConfirm,	// 装備確認
		MaterialSelect,	// 素材装備選択
		EnhanceEffect,	// 強化演出
		End,
	}

	[SerializeField]
	private Camera hudCamera_;

	private BlacksmithEquipmentSelect bsSelect_;
	private BlacksmithMaterialSelect bsMaterial_;
	private BlacksmithConfirm bsConfirm_;
	private BlacksmithResult bsResult_;
	
	private MapActionBlacksmithMasterData currentData_;
	private Sequence sequence_;
	/// <summary>
	/// Stays null until apply (true) or cancel (false) is pressed; Open resets it before each step
	/// so an earlier click is not reused.
	/// </summary>
	private bool? buttonResult_ = null;

	private delegate IEnumerator SequenceFunc();
	private SequenceFunc[] sequenceFuncTbl_;

	private Action<ReinforceInfo> onReinforce_;

	private Animator performance_;

	private int actionPointId_;
	private int actionPointUniqueId_;

	private IEnumerator showMsgCoroutine_ = null;

	readonly CachedGameObject EquipSelectPrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowBSEquipSelect");
	readonly CachedGameObject MaterialSelectPrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowBSMaterialEquipSelect");
	readonly CachedGameObject ConfirmPrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowBSComfirm");
	readonly CachedGameObject ResultPrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowBSResult");
	readonly CachedGameObject PerformancePrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowPerformanceBlackSmith");

	CachedComponentFinder<Transform> cachedWindow_ = new CachedComponentFinder<Transform>("ActionPointWindowCommonStoreWindow");
	Transform Window { get { return cachedWindow_.GetComponent(transform); } }

	CachedComponentFinder<Animator> cachedWindowAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
	Animator WindowAnimator { get { return cachedWindowAnimator_.GetComponent(Window); } }

	CachedComponentFinder<Transform> cachedContents_ = new CachedComponentFinder<Transform>("PosContents");
	Transform Contents { get { return cachedContents_.GetComponent(Window); } }

	CachedComponentFinder<Button> cachedApplyButton_ = new CachedComponentFinder<Button>("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
	Button ApplyButton { get { return cachedApplyButton_.GetComponent(Window); } }

	CachedComponentFinder<TextMeshProUGUI> cachedApplyButtonText_ = new CachedComponentFinder<TextMeshProUGUI>(string.Empty);
	TextMeshProUGUI ApplyButtonText { get { return cachedApplyButtonText_.GetComponentInChildren(ApplyButton.transform); } }

	CachedComponentFinder<ExButton> cachedCancelButton_ = new CachedComponentFinder<ExButton>("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnCancel");
	ExButton CancelButton { get { return cachedCancelButton_.GetComponent(Window); } }

	CachedComponentFinder<TextMeshProUGUI> cachedCancelButtonText_ = new CachedComponentFinder<TextMeshProUGUI>(string.Empty);
	TextMeshProUGUI CancelButtonText { get { return cachedCancelButtonText_.GetComponentInChildren(CancelButton.transform); } }

	CachedComponentFinder<TextMeshProUGUI> cachedMessage_ = new CachedComponentFinder<TextMeshProUGUI>("PosMonitorWindow00/MonitorWindowLeft/MonitorWindow/TextArea/TextMonitorWindow");
	TextMeshProUGUI Message { get { return cachedMessage_.GetComponent(Window); } }

	CachedComponentFinder<Animator> messageAnimator_ = new CachedComponentFinder<Animator>("PosMonitorWindow00/MonitorWindowLeft/MonitorWindow");
	Animator MessageAnimator { get { return messageAnimator_.GetComponent(Window); } }

	CachedComponentFinder<Image> messageChaIcon_ = new CachedComponentFinder<Image>("PosMonitorWindow00/MonitorWindowLeft/MonitorWindow/ChaIcon/Icon");
	Image MessageChaIcon { get { return messageChaIcon_.GetComponent(Window); } }

	protected MapActionWebRequester WebRequester { get { return MapBody.Available ? MapBody.Instance.ActionWebRequester : null; } }

	void Start() {
		// The table is built in Sequence order and the buttons are hooked once, so Open relies on
		// Start having run.
		sequenceFuncTbl_ = new SequenceFunc[]{
			EquipSelectUpdate,
			EquipConfirmUpdate,
			MaterialSelectUpdate,
			EnhanceEffectUpdate,
			null
		};

		ApplyButton.onClick.AddListener(() => OnClick(true));
		CancelButton.onClick.AddListener(() => OnClick(false));
	}

	public void SetUp(int actionPointId, int actionPointUniqueId) {
		actionPointId_ = actionPointId;
		actionPointUniqueId_ = actionPointUniqueId;
	}

	/// <summary>
	/// Shows the window and makes sure the parts exist, then loops. Each pass runs the step for
	/// sequence_, and that step chooses the next value; the window hides only once a step sets End.
	/// </summary>
	public IEnumerator Open(MapActionBlacksmithMasterData data, Action<ReinforceInfo> onReinforce) {
		Window.gameObject.SetActive(true);
		yield return SetUpParts();

		currentData_ = data;
		onReinforce_ = onReinforce;

		sequence_ = Sequence.EquipSelect;
		showMsgCoroutine_ = null;

		//ブラックスミスの顔グラ取得
		Sprite icon = ResourceLoader.Load<Sprite>(MapActionBlacksmithImpl.GetBlackSmithCharaId(currentData_.blacksmithType_) , ResourceLoader.DataFolder.ChaIcon);
		// A missing sprite leaves the previously set icon in place.
		if (icon != null) {
			MessageChaIcon.sprite = icon;
		}

		while (sequence_ != Sequence.End) {
			buttonResult_ = null;
			if (sequenceFuncTbl_[(int)sequence_] != null) {
				yield return sequenceFuncTbl_[(int)sequence_]();
			}
		}

		Window.gameObject.SetActive(false);
	}
	public void OpenResult() {
		bsResult_.Show();
	}
	private IEnumerator EquipSelectUpdate() {
		// ボタンテキスト設定.
		bsSelect_.Setup();
		bsSelect_.SetActive(true);
		SetButtonParam(null, "やめる");

		yield return Show();
		// Waits frame by frame while CheckEquipSelectUpdate returns true, that is, until a button
		// is pressed or a selection within the limit remains.
		yield return new WaitWhile(CheckEquipSelectUpdate);

		if (buttonResult_.HasValue) {
			sequence_ = Sequence.End;
		}
		// A selection still present here passed the limit check in CheckEquipSelectUpdate.
		// Confirmation starts with no materials (null), and the old selection and picks are
		// cleared for the next round.
		if (bsSelect_.IsSelect) {
			MenuEquipmentData equipData = bsSelect_.SelectData;

			// 選んだ装備が上限じゃないかをチェックを行う
			if (equipData.Data.ReinforceLevel < currentData_.enhanceLimit_) {
				StopSwitchMessage();
				bsConfirm_.Setup(equipData, null, currentData_.priceChangeRate_);
				bsSelect_.ClearSelectData();
				bsMaterial_.ClearPickupList();
				HideMessage();
				sequence_ = Sequence.EquipConfirm;
			}
		}
		yield return Hide();

		bsSelect_.SetActive(false);
	}

	private IEnumerator EquipConfirmUpdate() {
		MenuEquipmentData equipData = bsConfirm_.SelectData;

		SetButtonParam("鍛える", "戻る");
		ApplyButton.interactable = bsConfirm_.IsEnableReinforce;

		bsConfirm_.SetActive(true);

		yield return Show();

		// 強化上限値が20以下なら低レベル時のメッセージ
		if (equipData.Data.ReinforceLevel < PlayerDataMaximum.Instance.equipUnderReinforceMaximum) {
			string messageId = "APBlacksmithLowConfirm";
			ShowMessage(messageId, bsConfirm_.ReinforcePrice);
		}
		// 21以上なら高レベル時のメッセージ
		else {
			string messageId = "APBlacksmithHighConfirm";
			ShowMessage(messageId, bsConfirm_.ReinforcePrice, equipData.Data.NeedAmount);
		}

		// Waits for a button or for the confirm panel to ask for material selection.
		yield return new WaitWhile(() => buttonResult_ == null && bsConfirm_.IsToMaterialSelect == false);
		HideMessage();
		yield return Hide();

		bsConfirm_.SetActive(false);

		// Apply leads to the reinforce request and cancel back to equipment selection. The
		// material request is checked last, so it overrides either.
		if (buttonResult_.HasValue) {
			if (buttonResult_.Value) {
				sequence_ = Sequence.EnhanceEffect;
			}else{
				sequence_ = Sequence.EquipSelect;
			}
		}

		if (bsConfirm_.IsToMaterialSelect) {
			sequence_ = Sequence.MaterialSelect;
		}
	}

	private IEnumerator MaterialSelectUpdate() {
		SetButtonParam("選択する", null);
		ApplyButton.interactable = true;

		bsMaterial_.Setup(bsConfirm_.SelectData);
		bsMaterial_.SetActive(true);
		// The material flag is cleared so that returning to EquipConfirm does not jump straight
		// back here.
		bsConfirm_.ClearToMaterialSelect();
		yield return Show();

		ShowMessage("APBlacksmithMaterialSelect", 1006, 0);

		// Only the apply button is shown here, so any button result ends the wait.
		yield return new WaitWhile(() => buttonResult_.HasValue == false);
		HideMessage();
		yield return Hide();

		// Rebuilds the confirmation with the picked materials so its price reflects them, then
		// returns to confirmation.
		bsConfirm_.Setup(bsConfirm_.SelectData, bsMaterial_.PickupList, currentData_.priceChangeRate_);
		bsMaterial_.SetActive(false);
		sequence_ = Sequence.EquipConfirm;
	}

	private IEnumerator EnhanceEffectUpdate() {
		MenuEquipmentData equipData = bsConfirm_.SelectData;

		// int.MaxValue is sent as the key code when the map is not available.
		int keycode = MapBody.Available ? MapBody.Instance.Cache.GetActionKeyCode() : int.MaxValue;

		Web.RequestQuestActionBlacksmith request = new Web.RequestQuestActionBlacksmith() {
			quest_id = MapBody.GetQuestID(),
			action_point_id = actionPointId_,
			action_point_keycode = keycode,
			target_equipment_id = equipData.Data.UniqueId,
			black_smith_id = currentData_.id_,
			material_equipments = bsMaterial_.PickupList.Select(m => m.Data.UniqueId).ToArray(),
		};

		yield return WebRequester.RequestBlacksmith(actionPointUniqueId_, request, null);
		// 通信でエラーがある場合は、中断
		if (WebRequester.LastRequestError == true) {
			sequence_ = Sequence.EquipConfirm;
			yield break;
		}

		// The local level rises by one only after a successful request (for example, 5 becomes 6),
		// so the callback and the result panel see the new level.
		equipData.Data.ReinforceLevel++;

		if (onReinforce_ != null) {
			ReinforceInfo info = new ReinforceInfo(equipData, bsConfirm_.ReinforcePrice, bsMaterial_.PickupList);
			onReinforce_(info);
		}

		performance_.gameObject.SetActive(true);
		performance_.transform.GetChildComponent<Image>("PosEquipTexture/EquipTexture").sprite = Singleton<MenuImageManager>.Instance.GetPicEquipment(equipData.Data.Icon, MenuImageLoadType.Sync).Image;
		bsResult_.SetActive(true);
		bsResult_.Setup(equipData, currentData_.blacksmithType_);
		MapHud.Instance.HideActionHeader();

		// Waits until a click, or until the result panel reports that it is shown on its own.
		yield return new WaitUntil(()=> {
			if(Input.GetMouseButtonDown(0)) return true;
			return bsResult_.IsShow();
		});

		// True when the wait ended on a click. In that case one frame is skipped, because
		// GetMouseButtonDown stays true for the whole frame of the press; then the effect is
		// dropped and the result opened at once.
		if (Input.GetMouseButtonDown(0)) {
			yield return null;
			performance_.gameObject.SetActive(false);
			OpenResult();
		}
		// A further click, with a click sound, closes the result; its hide coroutine finishes
		// before the panels are deactivated and the loop ends.
		yield return new WaitUntil(()=>{
			bool isClick = Input.GetMouseButtonDown(0);
			if(isClick)AudioManager.PlaySe(Se.SClick);
			return isClick;
		});
		yield return bsResult_.OnHide();
		bsResult_.SetActive(false);
		performance_.gameObject.SetActive(false);
		sequence_ = Sequence.End;
	}

	private void OnClick(bool isYes) {
		buttonResult_ = isYes;
	}

	private IEnumerator SetUpParts() {
		// Parts are built only when Contents has no children, so later openings reuse them. The
		// result panel and the effect go under this object rather than Contents and do not affect
		// that check. A frame passes between creations.
		if (Contents.childCount == 0) {
			// パーツ生成
			bsSelect_ = new BlacksmithEquipmentSelect();
			bsSelect_.Create(Instantiate(EquipSelectPrefab.I, Contents, false),hudCamera_);
			yield return null;

			bsMaterial_ = new BlacksmithMaterialSelect();
			bsMaterial_.Create(Instantiate(MaterialSelectPrefab.I, Contents, false));
			yield return null;

			bsConfirm_ = new BlacksmithConfirm();
			bsConfirm_.Create(Instantiate(ConfirmPrefab.I, Contents, false));
			yield return null;

			if (performance_ == null) {
				// 演出用アニメーション生成
				yield return null;
				GameObject perfab = Instantiate(PerformancePrefab.I, transform, false);
				performance_ = perfab.GetComponent<Animator>();
				MenuGetItemAnimationEvent animEv = perfab.GetComponent<MenuGetItemAnimationEvent>();
				animEv.RegisteredAction = ()=> AudioManager.PlaySe(Se.SMakeequipment);
				perfab.SetActive(false);
			}

			bsResult_ = new BlacksmithResult();
			bsResult_.Create(Instantiate(ResultPrefab.I, transform, false));


			bsMaterial_.SetActive(false);
			bsConfirm_.SetActive(false);
			bsResult_.SetActive(false);
		}
	}

	/// <summary>
	/// ボタンのパラメータ設定.
	/// </summary>
	private void SetButtonParam(string yesText, string noText) {
		// YESのパラメータ設定.
		ApplyButton.transform.parent.gameObject.SetActive(!yesText.IsNullOrEmpty());
		CancelButton.transform.parent.gameObject.SetActive(!noText.IsNullOrEmpty());

		// Text is set even on hidden buttons; a null or empty text hides that button's parent
		// slot, so (null, "やめる") shows cancel only.
		ApplyButtonText.text = yesText;
		CancelButtonText.text = noText;
	}


	private IEnumerator Show() {
		yield return WindowAnimator.PlayUpdate("In");
	}

	private IEnumerator Hide() {
		yield return WindowAnimator.PlayUpdate("Out");
	}
	private void ShowMessage(string messageId, params object[] args) {
		// Appends "A" for the BlacksmithA type and "B" otherwise, e.g.
		// "APBlacksmithLowConfirm" becomes "APBlacksmithLowConfirmA".
		messageId += (currentData_.blacksmithType_ == MapActionBlacksmithType.BlacksmithA ? "A" : "B");
		Message.text = messageId.ToMixed(args);
		// The In trigger fires only when the message is out or hidden, so a visible message just
		// changes its text.
		if (MessageAnimator.IsState("Out") || MessageAnimator.IsState("Hide")) {
			MessageAnimator.SetTrigger("In");
		}
	}
	private void ShowSwitchMessage(string beforeMsgId, string afterMsgId, float showSecond, params object[] args) {

		// Any running switch is stopped first so that only one changes the message at a time. Its
		// handle is kept so StopSwitchMessage can cancel it.
		StopSwitchMessage();

		showMsgCoroutine_ = ShowMessageCoroutine(beforeMsgId, afterMsgId, showSecond, args);
		StartCoroutine(showMsgCoroutine_);
	}
	private void StopSwitchMessage() {

		if (showMsgCoroutine_ != null) {
			StopCoroutine(showMsgCoroutine_);
			showMsgCoroutine_ = null;
		}
	}

	private void HideMessage() {
		MessageAnimator.SetTrigger("Out");
	}

	/// <summary>
	/// Runs every frame as the WaitWhile condition and returns true to keep waiting. It reshows the
	/// selection prompt when the message is hidden. A selection at or above enhanceLimit_ is
	/// cleared, and the limit message shows for 3 seconds before the prompt returns.
	/// </summary>
	private bool CheckEquipSelectUpdate() {
		if (MessageAnimator.IsState("Hide")) {
			ShowMessage("APBlacksmithEquipmentSelect");
		}
		bsSelect_.Update();

		// 選択した時、対象装備が強化上限値以上のものかをチェック
		if (bsSelect_.IsSelect) {
			MenuEquipmentData equipData = bsSelect_.SelectData;

			if (equipData.Data.ReinforceLevel >= currentData_.enhanceLimit_) {
				bsSelect_.ClearSelectData();
				ShowSwitchMessage("APBlacksmithLimit", "APBlacksmithEquipmentSelect", 3.0f);
			}
		}
		// 処理終りきらず抜けた時の制御です
		return buttonResult_ == null && bsSelect_.IsSelect == false;
	}
	/// <summary>
	/// Shows the first message, waits showSecond seconds, shows the second with the same arguments,
	/// then clears its handle.
	/// </summary>
	private IEnumerator ShowMessageCoroutine(string beforeMsgId, string afterMsgId, float showSecond, params object[] args) {
		ShowMessage(beforeMsgId, args);

		yield return new WaitForSeconds(showSecond);

		ShowMessage(afterMsgId, args);

		showMsgCoroutine_ = null;
	}

	/// <summary>
	/// Passed to onReinforce_ after a successful request. It holds the reinforced equipment, the
	/// confirm panel's price and the material list that was sent.
	/// </summary>
	public struct ReinforceInfo {
		public MenuEquipmentData reinforceEquip_;
		public int useZenny_;
		public List<MenuEquipmentData> useEquipList_;

		public ReinforceInfo(MenuEquipmentData reinforceEquip, int useZenny, List<MenuEquipmentData> useEquipList) {
			reinforceEquip_ = reinforceEquip;
			useZenny_ = useZenny;
			useEquipList_ = useEquipList;
		}
	}
}
