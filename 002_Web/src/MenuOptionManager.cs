/*
 * Drives the option menu. Awake wires each list plate to one of these: a sub-screen (player info,
 * config, inheritance or credits), an external URL, the prologue movie, or the purchase-restore
 * flow. When the menu manager delivers a DeliverParam, Awake can also open player info or config
 * immediately. Opening a sub-screen creates it, hides the root list and milestone, and records the
 * mode in selectModeId_. Each frame, Update starts ProcUpdate unless one is still running; it
 * polls the current sub-screen's back flag, destroys that screen and returns to the root list.
 * optionBase_ tracks the open sub-screen, so FadeIn and FadeOut forward to it instead of animating
 * the root.
 */
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;

public class MenuOptionManager : MonoBehaviour {

	/// <summary>
	/// Title shared by every dialog in the restore flow.
	/// </summary>
	private const string PurchaseCompletionTitle = "購入処理の完了";

	/// <summary>
	/// Passed through MenuManager.DeliverObject to choose the starting sub-screen. Awake handles
	/// only PlayerInfo and Config; any other mode starts on the root list.
	/// </summary>
	public class DeliverParam {
		public DeliverParam(Mode mode) {
			ModeId = mode;
		}

		public Mode ModeId { get; private set; }
	}

	public enum Mode {
		None,
		PlayerInfo,
		Config,
		Inheritance,
		CreditTitle,
	}

	private MenuPlayerInfo playerInfo_;
	private MenuOptionConfig config_;
	private MenuInheritance inheritance_;
	private MenuCreditTitle creditTitle_;
	
	/// <summary>
	/// Null means the root list is showing; FadeIn and FadeOut branch on this.
	/// </summary>
	private MenuOptionBase optionBase_;

	private MenuMilestone milestone_;

	private MenuInOutAnimator animator_;
	private GameObject optionObj_;

	/// <summary>
	/// Keeps at most one ProcUpdate running, since it can span frames while a sub-screen is
	/// destroyed.
	/// </summary>
	private bool isUpdating_;

	private Mode selectModeId_;

	private void Awake() {
		var optionTransform = transform.Find("Option");
		optionObj_ = optionTransform.gameObject;
		animator_ = new MenuInOutAnimator(optionObj_.GetComponent<Animator>());

		milestone_ = new MenuMilestone(transform, gameObject.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleOption");

		var parent = optionTransform.Find("List/Scroll View/Viewport/ListLayout");

		var playerInfoOptionPlate = parent.Find("PlayerDetail/OptionPlate").GetComponent<UnityEngine.UI.Button>();

		var configOptionPlate = parent.Find("Config/OptionPlate").GetComponent<UnityEngine.UI.Button>();
		var helpOptionPlate = parent.Find("Help/OptionPlate").GetComponent<UnityEngine.UI.Button>();

		var inheritanceOptionPlate = parent.Find("Succession/OptionPlate").GetComponent<UnityEngine.UI.Button>();
		var introduceOptionPlate = parent.Find("Prologue/OptionPlate").GetComponent<UnityEngine.UI.Button>();

		var inquiryOptionPlate = parent.Find("Inquiry/OptionPlate").GetComponent<UnityEngine.UI.Button>();

		var creditTitleOptionPlate = parent.Find("Credit/OptionPlate").GetComponent<UnityEngine.UI.Button>();
		var licenseOptionPlate = parent.Find("License/OptionPlate").GetComponent<UnityEngine.UI.Button>();
		var termsOfSuerviceOptionPlate = parent.Find("TermsOfUse/OptionPlate").GetComponent<UnityEngine.UI.Button>();
		var privacyPolicyOptionPlate = parent.Find("PrivacyPolicy/OptionPlate").GetComponent<UnityEngine.UI.Button>();

		var specifiedCommercialTransactionsLawButton = parent.Find("SpecifiedCommercialTransactionsLaw/OptionPlate").GetComponent<UnityEngine.UI.Button>();

		var purchaseCompletionOptionPlate = parent.Find("PurchaseCompletion/OptionPlate").GetComponent<UnityEngine.UI.Button>();

		playerInfo_ = new MenuPlayerInfo(transform);
		config_ = new MenuOptionConfig(transform);
		inheritance_ = new MenuInheritance(transform);
		creditTitle_ = new MenuCreditTitle(transform);

		isUpdating_ = false;

		// At the root, back loads the Home scene; BackToOptionRoot registers this again after a
		// sub-screen closes.
		MenuManager.RegisterBackButtonAction(BackButtonCallback);

		optionBase_ = null;

		// configのボタン
		configOptionPlate.onClick.AddListener(MakeConfig);

		// プレイヤー情報のボタン
		playerInfoOptionPlate.onClick.AddListener(MakePlayerDetail);

		// for help button
		helpOptionPlate.onClick.AddListener(() => {
			MenuOpenURL.Open(MenuOpenURL.Url.OptionHelp);
		});

		// inheritance
		inheritanceOptionPlate.onClick.AddListener(MakeInheritance);

		// プロローグ再生
		introduceOptionPlate.onClick.AddListener(MenuTutorialIntroduction.PlayMovie); 

		// お問い合わせページ
		inquiryOptionPlate.onClick.AddListener(() => {
			MenuOpenURL.Open(MenuOpenURL.Url.ContactUs);
		});

		// クレジットページ
		creditTitleOptionPlate.onClick.AddListener(MakeCreditTitle);

		// オープンソースライセンスのページ
		licenseOptionPlate.onClick.AddListener(() => {
			MenuOpenURL.Open(MenuOpenURL.Url.License);
		});
		
		// 利用規約
		termsOfSuerviceOptionPlate.onClick.AddListener(() => {
			MenuOpenURL.Open(MenuOpenURL.Url.TermsOfSurvice);
		});

		// プライバシーポリシー
		privacyPolicyOptionPlate.onClick.AddListener(() => {
			MenuOpenURL.Open(MenuOpenURL.Url.PrivacyPolicy);
		});

		// 特定商取引に関する法律に基づく表示
		specifiedCommercialTransactionsLawButton.onClick.AddListener(() => {
			MenuOpenURL.Open(MenuOpenURL.Url.PurchaceHelp);
		});

		// 購入情報の復元
		purchaseCompletionOptionPlate.onClick.AddListener(() => {
			PurchaseCompletion();
		});


		// Stays None unless the delivered mode is PlayerInfo or Config.
		var mode = Mode.None;
		var menuManager = SingletonBehaviour<MenuManager>.Instance;
		if(menuManager != null) {
			var data = menuManager.DeliverObject as DeliverParam;	
			if(data != null) {
				switch (data.ModeId) {
				case Mode.PlayerInfo:
					playerInfo_.Create();
					optionBase_ = playerInfo_;
					mode = Mode.PlayerInfo;
					break;
				case Mode.Config:
					config_.Create();
					optionBase_ = config_;
					mode = Mode.Config;
					break;
				}
			}
		}
		// SetMode also sends the telemetry record for the starting mode.
		SetMode(mode);
	}

	private void Start() {
		// Without a MenuManager instance, nothing in this class would start FadeIn, so it starts
		// here.
		if( SingletonBehaviour<MenuManager>.Instance == null ) {
			StartCoroutine(FadeIn());
		}
	}

	private void Update() {
		if( isUpdating_ ) {
			return;
		}

		StartCoroutine(ProcUpdate());
	}

	/// <summary>
	/// Example: in Config mode with the config screen active and flagged back, the flag is cleared
	/// first so the next poll cannot repeat the close. The coroutine then waits for Destroy, and
	/// BackToOptionRoot sets the mode to None. isUpdating_ stays true throughout.
	/// </summary>
	private IEnumerator ProcUpdate() {
		isUpdating_ = true;
		switch (selectModeId_) {
		case Mode.PlayerInfo:
			if (playerInfo_.IsActive && playerInfo_.IsBack) {
				playerInfo_.ClearBackFlag();
				yield return playerInfo_.Destroy();
				BackToOptionRoot();
			}
			break;
		case Mode.Config:
			if (config_.IsActive && config_.IsBack) {
				config_.ClearBackFlag();
				yield return config_.Destroy();
				BackToOptionRoot();
			}
			break;
		case Mode.Inheritance:
			// Inheritance is the only sub-screen whose Update is forwarded every poll.
			inheritance_.Update();

			if (inheritance_.IsActive && inheritance_.IsBack) {
				inheritance_.ClearBackFlag();
				yield return inheritance_.Destroy();
				BackToOptionRoot();
			}
			break;
		case Mode.CreditTitle:
			if (creditTitle_.IsActive && creditTitle_.IsBack) {
				creditTitle_.ClearBackFlag();
				yield return creditTitle_.Destroy();
				BackToOptionRoot();
			}
			break;
		}
		// Reset before the final yield so the next frame's Update can start a new poll.
		isUpdating_ = false;
		yield return null;
	}

	/// <summary>
	/// Each Make method creates the sub-screen, hides the root, then sets the mode, and telemetry
	/// for it is sent.
	/// </summary>
	private void MakePlayerDetail() {
		playerInfo_.Create();
		animator_.Out();
		milestone_.SetActive(false);

		SetMode(Mode.PlayerInfo);

		optionBase_ = playerInfo_;
	}

	private void MakeConfig() {
		config_.Create();
		animator_.Out();
		milestone_.SetActive(false);

		SetMode(Mode.Config);

		optionBase_ = config_;
	}

	private void MakeInheritance() {
		inheritance_.Create();
		animator_.Out();
		milestone_.SetActive(false);

		SetMode(Mode.Inheritance);

		optionBase_ = inheritance_;
	}

	private void MakeCreditTitle() {
		creditTitle_.Create();
		animator_.Out();
		milestone_.SetActive(false);

		SetMode(Mode.CreditTitle);

		optionBase_ = creditTitle_;
	}

	/// <summary>
	/// Reverses a Make method and re-registers the root back action, so back leads Home again.
	/// </summary>
	private void BackToOptionRoot() {
		animator_.In();
		milestone_.SetActive(true);

		SetMode(Mode.None);

		optionBase_ = null;

		MenuManager.RegisterBackButtonAction(BackButtonCallback);
	}

	private void BackButtonCallback() {
		MenuManager.LoadStart(MenuManager.Scene.Home);
	}

	public IEnumerator FadeIn() {
		if( optionBase_ != null ) {
			yield return optionBase_.FadeIn();
		} else {
			// Waits until milestone_ is assigned, in case FadeIn starts before Awake has set it.
			yield return new WaitWhile(() => milestone_ == null);
			milestone_.SetActive(true);
		
			animator_.In();
			// Finishes once layer 0 of the animator reports the Show state.
			yield return new WaitWhile(() => ! animator_.IsName(0, "Show"));
		}
	}

	public IEnumerator FadeOut() {
		if( optionBase_ != null ) {
			yield return optionBase_.FadeOut();
		} else {
			yield return new WaitWhile(() => milestone_ == null);
			milestone_.SetActive(false);

			animator_.Out();
			// Finishes once layer 0 reports the Hide state.
			yield return new WaitWhile(() => ! animator_.IsName(0, "Hide"));
		}
	}

	private void PurchaseCompletion() {
		StartCoroutine(PurchaseCompletionImpl());
	}

	private IEnumerator PurchaseCompletionImpl() {
		InAppBilling inAppBilling = null;
		// The Do captures the billing instance because AsUnitObservable drops the value; it is
		// used only when op0 has no error.
		var op0 = new MenuWebOperator<Unit>(
			InAppBilling.Create(Singleton<UserIdentifier.Body>.Instance.guestId_, PurchasingMasterDataBundle.GetInAppBillingProducts())
				.Do(a => inAppBilling = a)
				.AsUnitObservable()
			);
		yield return op0;

		// On error, no dialog is shown here.
		if( ! op0.Error ) {
			// 復元するアイテムがあるか判定する
			var needRestore = false;
			// The decision rests only on the saved receipt count. With 0 receipts, no question is
			// asked and the nothing-restored message is shown.
			needRestore = 0 < Singleton<LocalSaveData.Body>.Instance.androidRecipts_.Count;

			if( needRestore ) {
				int yesno = 0;
				yield return SingletonBehaviour<TopDialogManager>.Instance
					.ShowYesNo(
						PurchaseCompletionTitle,
						MixedTextMasterData.GetValue("MenuOptionRestoreDialog"),
						reponce => {
							yesno = reponce;
						},
						"実行",
						"キャンセル",
						null);

				// yesno stays 0 unless the callback sets it, and only 1 continues; any other
				// answer ends the flow silently.
				if( yesno == 1 ) {
					var restored = false;
					var restoreStream = inAppBilling.Restore()
						.Last()
						.Do(respoce => {
							/*
								* restore処理で取り出して来た値（前回購入したもの）を反映させる
								*/
							foreach( var e in respoce.buyItems_ ) {
								LoadUserData.ApplyReward(e.Reward);
							}
							restored = 0 < respoce.buyItems_.Count;
						});
								
					var webOp = new MenuWebOperator<InAppBilling.RestoreResult>(restoreStream);
					yield return webOp;

					if(! webOp.Error) {
						// After a restore, asks whether the beginner pack can still be bought. A
						// complete, non-null response that says not purchasable with reason 2
						// marks the pack bought and sets the footer entry to the negation of
						// IsBoughtBegginerPack.
						var purchaseMasterData = MenuShopBeginnersPack.GetPurchasingMasterData();
						Ref<MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>> refEnsurePurchaseWebOp = new Ref<MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>>();
						yield return SpiritBallShopDialog.EnsurePurchasable(refEnsurePurchaseWebOp, purchaseMasterData.productId_);
						var ensurePurchaseWebOp = refEnsurePurchaseWebOp.Get();
						if (ensurePurchaseWebOp.Result == MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>.ResultId.Complete
							&& ensurePurchaseWebOp.Response != null
							&& ! ensurePurchaseWebOp.Response.is_purchasable
							&& ensurePurchaseWebOp.Response.reason == 2)
						{
							LoadUserData.User.SetBoughtBegginerPack(true);
							var footer = MenuRoot.HeaderFooter.Footer;
							footer.SetActiveBegginerPack(! LoadUserData.User.IsBoughtBegginerPack);
						}
						// Shown whether or not the beginner pack check matched; the message
						// depends on restored.
						yield return SingletonBehaviour<TopDialogManager>.Instance
							.ShowOk(PurchaseCompletionTitle, MixedTextMasterData.GetValue(restored ? "MenuOptionRestoreDialogFinish" : "MenuOptionRestoreDialogFinishNone"));
					}
				}
			} else {
				yield return SingletonBehaviour<TopDialogManager>.Instance
					.ShowOk(PurchaseCompletionTitle, MixedTextMasterData.GetValue("MenuOptionRestoreDialogFinishNone"));
			}
		}
	}

	/// <summary>
	/// Stores the mode and sends its telemetry record. CreditTitle and Inheritance send nothing,
	/// while None falls to the default option-menu record.
	/// </summary>
	private void SetMode(Mode modeId) {
		selectModeId_ = modeId;
		switch(selectModeId_) {
		case Mode.PlayerInfo:
			Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuPlayerDetail);
			break;
		case Mode.Config:
			Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuOptionSetting);
			break;
		case Mode.CreditTitle:
			break;
		case Mode.Inheritance:
			break;
		default:
			Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuOptionMenu);
			break;
		}
	}
}
