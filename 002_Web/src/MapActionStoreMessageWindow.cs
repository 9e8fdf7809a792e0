/*
 * Storekeeper message window for the shop, inn, blacksmith, enhancement and pharmacy entrances.
 * OpenWindow sets the portrait, signboard and apply label for a StoreType, plays the message
 * through the MapMessageTextBase text flow, and then reports the player's choice; CloseWindow
 * animates it away. With a result callback, apply and cancel buttons appear once the message has
 * finished, and a click ends the window with that choice. Without a callback, an end-of-message
 * arrow is shown and finishing the message ends the window. One window and one signboard instance
 * serve every store type.
 */
using System.Collections;
using starling;
using UnityEngine;
using UnityEngine.UI;

public class MapActionStoreMessageWindow : MapMessageTextBase
{
	public enum StoreType
	{
		Shop,
		Inn,
		Blacksmith,
		Enhance,
		Pharmacy
	}

	/// <summary>
	/// The three tables are indexed by (int)StoreType, so each holds one entry per enum value in
	/// enum order.
	/// </summary>
	private readonly int[] DefaultCharaIds = new int[5]
	{
		1007,
		1006,
		1010,
		1008,
		1006
	};

	private readonly string[] SignBoardPaths = new string[5]
	{
		"Shop",
		"Inn",
		"BlackSmith",
		"EnChance",
		string.Empty
	};

	private readonly string[] ApplyButtonTexts = new string[5]
	{
		"入る",
		"泊まる",
		"鍛える",
		"解放する",
		"調合する"
	};

	private readonly CachedObject SignboardPrefab = new CachedObject("UI/Map/ActionPoint/StoreSignboard");

	private CachedComponentFinder<Transform> cachedWindow_ = new CachedComponentFinder<Transform>("ActionPointWindowCommonStoreKeeperMessage");

	private CachedComponentFinder<Animator> cachedWindowAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

	private CachedComponentFinder<Image> cachedCharaImage_ = new CachedComponentFinder<Image>("ContentSpace/IllustrationGroup/ImageIllustration");

	private CachedComponentFinder<Transform> cachedSignboard_ = new CachedComponentFinder<Transform>("PosSignboard");

	private CachedComponentFinder<Button> cachedApplyButton_ = new CachedComponentFinder<Button>("BtnApplySpace/BtnApply");

	private CachedComponentFinder<ExButton> cachedCancelButton_ = new CachedComponentFinder<ExButton>("BtnCancelSpace/BtnCancel");

	private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("MessageWindow/TextMessageWindow");

	private CachedComponentFinder<Animator> messageEndAnimator_ = new CachedComponentFinder<Animator>("MessageWindow/ScenarioArrow");

	/// <summary>
	/// True when OpenWindow was given a result callback; this selects button mode over arrow mode.
	/// </summary>
	private bool isButtonEnable_;

	/// <summary>
	/// Set by the apply click (true) or the cancel click (false) and passed to the callback once
	/// the message ends.
	/// </summary>
	private bool dialogResult_;

	private GameObject signboard_;

	private Animator currentSignboard_;

	private Transform Window => cachedWindow_.GetComponent(base.transform);

	private Animator WindowAnimator => cachedWindowAnimator_.GetComponent(Window);

	private Image CharaImage => cachedCharaImage_.GetComponent(Window);

	private Transform SignBoard => cachedSignboard_.GetComponent(Window);

	public Button ApplyButton => cachedApplyButton_.GetComponent(Window);

	private ExButton CancelButton => cachedCancelButton_.GetComponent(Window);

	private TMPro.TextMeshProUGUI CachedText => cachedText_.GetComponent(Window);

	private Animator MessageEndAnimator => messageEndAnimator_.GetComponent(Window);

	protected override void OnStart()
	{
		ApplyButton.onClick.AddListener(delegate
		{
			OnClick(isYes: true);
		});
		CancelButton.onClick.AddListener(delegate
		{
			OnClick(isYes: false);
		});
		CancelButton.SetButtonSE(ExButton.SEType.Cancel);
		// When the message update finishes, button mode reveals apply and cancel; otherwise the
		// end arrow plays In.
		FinishedMessageUpdate.AddListener(delegate
		{
			if (isButtonEnable_)
			{
				ApplyButton.gameObject.SetActive(value: true);
				CancelButton.gameObject.SetActive(value: true);
			}
			else
			{
				MessageEndAnimator.SetTrigger("In");
			}
		});
		// In arrow mode, finishing hides the arrow, plays a click sound and ends the window. In
		// button mode, only a button click ends it.
		Finished.AddListener(delegate
		{
			if (!isButtonEnable_)
			{
				MessageEndAnimator.Play("Hide");
				AudioManager.PlaySe(Se.SClick);
				IsFinished = true;
			}
		});
		// Kept hidden until the first OpenWindow call.
		WindowAnimator.gameObject.SetActive(value: false);
	}

	private void OnClick(bool isYes)
	{
		dialogResult_ = isYes;
		IsFinished = true;
	}

	private void TutorialSetting()
	{
		CancelButton.interactable = false;
	}

	public IEnumerator OpenWindow(StoreType type, int charaId, string message, System.Action<bool> resultCallback)
	{
		SetWindowParam(type, charaId);
		// A null callback means no choice is asked and the arrow is used instead.
		isButtonEnable_ = (resultCallback != null);
		ApplyButton.gameObject.SetActive(value: false);
		CancelButton.gameObject.SetActive(value: false);
		WindowAnimator.gameObject.SetActive(value: true);
		// Re-enabled on every open because the tutorial setting disables it; it stays disabled
		// during the tutorial until IsTutorialAfterBuyEquip is set.
		CancelButton.interactable = true;
		if (MapTutorialManager.IsTutorial && !MapTutorialManager.IsTutorialAfterBuyEquip)
		{
			TutorialSetting();
		}
		SetText(string.Empty);
		// In plays only from the Hide state, so reopening a window that is already shown skips the
		// animation.
		if (WindowAnimator.IsState("Hide"))
		{
			yield return WindowAnimator.PlayUpdate("In");
		}
		if (null != currentSignboard_ && currentSignboard_.IsState("Hide"))
		{
			currentSignboard_.SetTrigger("In");
		}
		yield return ShowMessage(message, DefaultMessageSpeed, null);
		if (isButtonEnable_)
		{
			// Called only in button mode, after ShowMessage returns, with the most recent click.
			resultCallback(dialogResult_);
		}
	}

	/// <summary>
	/// Does nothing here; the window is hidden only through CloseWindow.
	/// </summary>
	public override void HideMessage()
	{
	}

	public override IEnumerator WaitForHideMessage()
	{
		yield break;
	}

	public IEnumerator CloseWindow()
	{
		if (null != currentSignboard_)
		{
			currentSignboard_.SetTrigger("Out");
		}
		// Waits for the window's Out animation, then hides the buttons and deactivates the window,
		// so the next OpenWindow starts from a hidden state.
		yield return WindowAnimator.PlayUpdate("Out");
		ApplyButton.gameObject.SetActive(value: false);
		CancelButton.gameObject.SetActive(value: false);
		WindowAnimator.gameObject.SetActive(value: false);
	}

	protected override void SetText(string message)
	{
		CachedText.text = message;
	}

	private void SetWindowParam(StoreType type, int charaId)
	{
		// A negative charaId picks the store's default from DefaultCharaIds; for example,
		// OpenWindow(StoreType.Inn, -1, ...) reads index 1.
		if (charaId < 0)
		{
			charaId = DefaultCharaIds[(int)type];
		}
		ApplyButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ApplyButtonTexts[(int)type];
		// The signboard prefab is instantiated once and reused; each open picks the child animator
		// that matches the store type.
		if (null == signboard_)
		{
			signboard_ = (UnityEngine.Object.Instantiate(SignboardPrefab.I, SignBoard, instantiateInWorldSpace: false) as GameObject);
		}
		currentSignboard_ = signboard_.transform.GetChildComponent<Animator>(SignBoardPaths[(int)type]);
		Sprite sprite = ResourceLoader.Load<Sprite>(charaId, ResourceLoader.DataFolder.ChaImage);
		CharaImage.sprite = sprite;
	}
}
