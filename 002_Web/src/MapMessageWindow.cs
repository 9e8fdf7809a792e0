/*
 * The main map message window, shown in four modes: plain message, word choice, text choice, and
 * text choice result with per-player check marks. Each show coroutine waits until no hide is in
 * progress, sets messageType_, and fills the name and choice rows. It then runs ShowCommonMessage,
 * which plays the window's In animation and then the base typewriter ShowMessage. The listeners
 * registered in OnStart act on messageType_: when the reveal ends, the choice list or the end
 * arrow animates in. A tap finishes only plain and result messages, while a choice button stores
 * its index in selectIndex_ and sets IsFinished. hideCoroutine_ is non-null while OnHide runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapMessageWindow : MapMessageTextBase
{
	/// <summary>
	/// Neither count may exceed the child count of its layout, because every loop below reads
	/// children 0 to count-1 with GetChild.
	/// </summary>
	private const int WordChoiceNum = 2;
	private const int TextChoiceNum = 4;

	enum Type
	{
		Normal,     // 通常メッセージ
		WordChoice, // 単語選択
		TextChoice, // 文章選択
		TextChoiceResult, // 文章選択結果
	}

	int selectIndex_ = 0;
	Type messageType_ = Type.Normal;
	IEnumerator hideCoroutine_ = null;

	/// <summary>
	/// This prefab is instantiated at most once per text choice row, in SetTextChoiceCheckEnable.
	/// </summary>
	readonly starling.CachedGameObject QuizCheckPrefab = new starling.CachedGameObject("UI/Map/ActionPoint/DialogParts/MultiQuizParts");

	CachedComponentFinder<TMPro.TextMeshProUGUI> cachedMessage_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>(
		"PosMapMessageWindow/MessageWindow/TextMessageWindow");
	CachedComponentFinder<RectTransform> cachedCharaNameFrame_ = new CachedComponentFinder<RectTransform>(
		"PosMapMessageWindow/MessageWindow/Name");
	CachedComponentFinder<TMPro.TextMeshProUGUI> cachedCharaName_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>(
		"TextName");
	CachedComponentFinder<Animator> cachedMessageAnimator_ = new CachedComponentFinder<Animator>(
		"PosMapMessageWindow/MessageWindow");
	CachedComponentFinder<RectTransform> cachedWordChoice_ = new CachedComponentFinder<RectTransform>(
		"ChoiceGroup/LayoutChoiceShort");
	CachedComponentFinder<Animator> cachedWordChoiceAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
	CachedComponentFinder<RectTransform> cachedTextChoice_ = new CachedComponentFinder<RectTransform>(
		"ChoiceGroup/LayoutChoiceLong");
	CachedComponentFinder<Animator> cachedTextChoiceAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
	CachedComponentFinder<Animator> messageEndAnimator_ = new CachedComponentFinder<Animator>(
		"PosMapMessageWindow/MessageWindow/ScenarioArrow");

	CachedComponentFinder<Transform> disablePlate_ = new CachedComponentFinder<Transform>(
			"PosMapMessageWindow/MessageWindow/Plate/Disable");
	CachedComponentFinder<Transform> disableName_ = new CachedComponentFinder<Transform>(
			"PosMapMessageWindow/MessageWindow/Name/Disable");

	/// <summary>
	/// Position tIndex in this array is a player index: SetTextChoiceCheckEnable compares it with
	/// myPlayerId and with the indices listed for each row.
	/// </summary>
	readonly string[] MultiCheckMarkPath = new string[] {
		"MultiQuizParts/Green", "MultiQuizParts/Blue",
		"MultiQuizParts/Pink", "MultiQuizParts/Yellow"
	};

	TMPro.TextMeshProUGUI Message { get { return cachedMessage_.GetComponent(transform); } }
	RectTransform CharaNameFrame { get { return cachedCharaNameFrame_.GetComponent(transform); } }
	TMPro.TextMeshProUGUI CharaName { get { return cachedCharaName_.GetComponent(CharaNameFrame); } }
	Animator MessageAnimator { get { return cachedMessageAnimator_.GetComponent(transform); } }
	RectTransform WordChoice { get { return cachedWordChoice_.GetComponent(transform); } }
	/// <summary>
	/// The choice animators are looked up relative to their own layout rather than this window.
	/// </summary>
	Animator WordChoiceAnimator { get { return cachedWordChoiceAnimator_.GetComponent(WordChoice); } }
	RectTransform TextChoice { get { return cachedTextChoice_.GetComponent(transform); } }
	Animator TextChoiceAnimator { get { return cachedTextChoiceAnimator_.GetComponent(TextChoice); } }
	Animator MessageEndAnimator { get { return messageEndAnimator_.GetComponent(transform); } }
	Transform DisablePlate { get { return disablePlate_.GetComponent(transform); } }
	Transform DisableName { get { return disableName_.GetComponent(transform); } }

	protected override void OnStart()
	{
		FinishedMessageUpdate.AddListener(() =>
		{
			// Fires when the reveal ends or is skipped by a tap. A result message takes the
			// end-arrow branch, because its choice list was already shown before the text started.
			if (messageType_ == Type.WordChoice)
			{
				WordChoiceAnimator.gameObject.SetActive(true);
				WordChoiceAnimator.SetTrigger("In");
			}
			else if (messageType_ == Type.TextChoice)
			{
				TextChoiceAnimator.gameObject.SetActive(true);
				TextChoiceAnimator.SetTrigger("In");
			}
			else
			{
				MessageEndAnimator.SetTrigger("In");
			}
		});

		Finished.AddListener(() =>
		{
			// Word and text choices ignore taps here. They finish only through a choice button or
			// the caller's exitPredicate.
			if (messageType_ == Type.Normal || messageType_ == Type.TextChoiceResult)
			{
				IsFinished = true;
				AudioManager.PlaySe(Se.SClick);
				MessageEndAnimator.Play("Hide");
			}
		});

		setChoiceCallback(WordChoice, WordChoiceNum, ExButton.SEType.Ok);
		setChoiceCallback(TextChoice, TextChoiceNum, ExButton.SEType.Click);

		// All three animated parts start inactive, and ShowCommonMessage and the reveal listener
		// activate them as needed.
		MessageAnimator.gameObject.SetActive(false);
		WordChoiceAnimator.gameObject.SetActive(false);
		TextChoiceAnimator.gameObject.SetActive(false);
	}

	public void SetEnable(bool enable)
	{
		// Dimming appears only when it is requested while no hide is running. Any other call,
		// including SetEnable(true) from ShowCommonMessage, clears both overlays.
		if (hideCoroutine_ == null && !enable)
		{
			DisablePlate.gameObject.SetActive(true);
			DisableName.gameObject.SetActive(true);
		}
		else
		{
			DisablePlate.gameObject.SetActive(false);
			DisableName.gameObject.SetActive(false);
		}
	}

	public IEnumerator ShowMessage(string message, string characterName, float speed)
	{
		yield return new WaitWhile(() => hideCoroutine_ != null);

		messageType_ = Type.Normal;

		var isCharacterName = !characterName.IsNullOrEmpty();
		CharaNameFrame.gameObject.SetActive(isCharacterName);
		if (isCharacterName)
		{
			CharaName.text = characterName;
		}

		yield return ShowCommonMessage(message, speed);
	}


	public IEnumerator ShowWordChoiceMessage(string message, string wordChoice, Action<int> onSelect, string characterName, float speed, Func<bool> exitPredicate = null)
	{
		yield return new WaitWhile(() => hideCoroutine_ != null);

		messageType_ = Type.WordChoice;

		var isCharacterName = !characterName.IsNullOrEmpty();
		CharaNameFrame.gameObject.SetActive(isCharacterName);
		if (isCharacterName)
		{
			CharaName.text = characterName;
		}

		SetChoiceText(WordChoice, wordChoice, WordChoiceNum);

		yield return ShowCommonMessage(message, speed, exitPredicate);
		yield return WordChoiceAnimator.PlayUpdate("Out");
		WordChoiceAnimator.gameObject.SetActive(false);

		// If exitPredicate ended the wait instead of a click, onSelect receives whatever
		// selectIndex_ held from an earlier click, which starts at 0.
		onSelect(selectIndex_);
	}

	public IEnumerator ShowTextChoiceMessage(string message, string textChoice, Action<int> onSelect, string characterName, float speed, Func<bool> exitPredicate)
	{
		yield return new WaitWhile(() => hideCoroutine_ != null);

		messageType_ = Type.TextChoice;

		var isCharacterName = !characterName.IsNullOrEmpty();
		CharaNameFrame.gameObject.SetActive(isCharacterName);
		if (isCharacterName)
		{
			CharaName.text = characterName;
		}

		SetChoiceText(TextChoice, textChoice, TextChoiceNum);

		yield return ShowCommonMessage(message, speed, exitPredicate);

		yield return TextChoiceAnimator.PlayUpdate("Out");
		TextChoiceAnimator.gameObject.SetActive(false);
		onSelect(selectIndex_);
	}

	public IEnumerator ShowTextChoiceResult(string message, string textChoice, int myPlayerId, List<List<int>> userChoiceIndexes, float speed, Func<bool> exitPredicate = null)
	{
		yield return new WaitWhile(() => hideCoroutine_ != null);

		messageType_ = Type.TextChoiceResult;

		CharaNameFrame.gameObject.SetActive(false);

		SetChoiceText(TextChoice, textChoice, TextChoiceNum);
		// Result mode shows the list before the text, with the buttons disabled so clicks do not
		// end the wait; a tap finishes it through the Finished listener. Afterwards the marks are
		// cleared and the buttons re-enabled, while the list object stays active until OnHide.
		setChoiceButtonEnable(TextChoice, TextChoiceNum, false);
		// userChoiceIndexes needs one entry per row, TextChoiceNum entries in all.
		SetTextChoiceCheckEnable(myPlayerId, userChoiceIndexes, true);

		TextChoiceAnimator.gameObject.SetActive(true);
		TextChoiceAnimator.SetTrigger("In");

		yield return ShowCommonMessage(message, speed, exitPredicate);

		yield return TextChoiceAnimator.PlayUpdate("Out");
		SetTextChoiceCheckEnable(myPlayerId, userChoiceIndexes, false);
		setChoiceButtonEnable(TextChoice, TextChoiceNum, true);
	}

	public override void HideMessage()
	{
		// StartCoroutine cannot run on an inactive GameObject, so an inactive window skips the
		// hide entirely.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitForHideMessage());
		}
	}

	public override IEnumerator WaitForHideMessage()
	{
		// Setting IsFinished ends any running reveal wait. hideCoroutine_ is set before the hide
		// starts and cleared by the completion callback, which holds off new shows until then.
		IsFinished = true;
		hideCoroutine_ = OnHide();
		yield return this.StartCoroutine(hideCoroutine_, () => hideCoroutine_ = null);
	}

	IEnumerator OnHide()
	{
		if (MessageAnimator.gameObject.activeSelf && MessageAnimator.IsState("Show"))
		{
			MessageAnimator.SetTrigger("Out");
		}
		if (WordChoiceAnimator.gameObject.activeSelf && WordChoiceAnimator.IsState("Show"))
		{
			WordChoiceAnimator.SetTrigger("Out");
		}
		if (TextChoiceAnimator.gameObject.activeSelf && TextChoiceAnimator.IsState("Show"))
		{
			TextChoiceAnimator.SetTrigger("Out");
		}

		// One frame passes so the Out triggers can move the animators out of Show before the waits
		// test for the Out state.
		yield return null;

		if (MessageAnimator.gameObject.activeSelf)
		{
			yield return new WaitWhile(() => MessageAnimator.IsState("Out"));
		}
		if (WordChoiceAnimator.gameObject.activeSelf)
		{
			yield return new WaitWhile(() => WordChoiceAnimator.IsState("Out"));
		}
		if (TextChoiceAnimator.gameObject.activeSelf)
		{
			yield return new WaitWhile(() => TextChoiceAnimator.IsState("Out"));
		}

		// All three parts are deactivated even if they were not visible, matching the state that
		// OnStart leaves.
		MessageAnimator.gameObject.SetActive(false);
		WordChoiceAnimator.gameObject.SetActive(false);
		TextChoiceAnimator.gameObject.SetActive(false);
	}

	public IEnumerator WaitUntilHideTextChoiceMessage()
	{
		// Runs the same trigger, one-frame and wait sequence for the text choice list alone, and
		// leaves it active.
		yield return HideTextAnimator(TextChoiceAnimator);
	}

	IEnumerator HideTextAnimator(Animator animator)
	{
		if (animator.gameObject.activeSelf)
		{
			if (animator.IsState("Show"))
			{
				animator.SetTrigger("Out");
				yield return null;
			}
			yield return new WaitWhile(() => animator.IsState("Out"));
		}
	}

	protected override void SetText(string message)
	{
		Message.text = message;
	}

	IEnumerator ShowCommonMessage(string message, float speed, Func<bool> exitPredicate = null)
	{
		// Clears any dimming left by an earlier SetEnable(false).
		SetEnable(true);

		MessageAnimator.gameObject.SetActive(true);
		SetText(string.Empty);
		// コレが省かれている処理を見かけるが、
		// 大量に表示させると処理落ちして見えていないのにクリックできる
		// 問題が発生するので、キチンと上げておく
		if (!MessageAnimator.GetCurrentAnimatorStateInfo(0).IsName("Show"))
		{
			yield return MessageAnimator.PlayUpdate("In");
		}

		yield return ShowMessage(message, speed, exitPredicate);
	}

	void setChoiceCallback(RectTransform transform, int choiceMax, ExButton.SEType buttonSe)
	{
		// Called once from OnStart, so each button gets a single listener.
		for (int index = 0; index < choiceMax; index++)
		{
			var child = transform.GetChild(index);
			var button = child.GetComponentInChildren<ExButton>();
			// Copied on each pass so every listener keeps its own index rather than the final loop
			// value.
			var selectIndex = index;

			button.onClick.AddListener(() =>
			{
				selectIndex_ = selectIndex;
				IsFinished = true;
			});

			button.SetButtonSE(buttonSe);
		}
	}

	void setChoiceButtonEnable(RectTransform transform, int choiceMax, bool enable)
	{
		for (int index = 0; index < choiceMax; index++)
		{
			var child = transform.GetChild(index);
			var button = child.GetComponentInChildren<Button>();
			// Only the Button component is disabled, so the row stays visible.
			button.enabled = enable;
		}
	}

	void SetChoiceText(RectTransform transform, string choice, int choiceMax)
	{
		// For example, "Yes/No" with choiceMax 2 fills both rows, while "A/B/C" with choiceMax 4
		// fills rows 0 to 2 and hides row 3. Pieces beyond choiceMax are ignored.
		var splitChoice = choice.Split('/');

		for (int index = 0; index < choiceMax; index++)
		{
			var isActive = index < splitChoice.Length;
			var child = transform.GetChild(index);
			child.gameObject.SetActive(isActive);
			if (isActive)
			{
				var text = child.GetComponentInChildren<TMPro.TextMeshProUGUI>();
				text.text = splitChoice[index];
			}
		}
	}

	/// <summary>
	/// 文章選択の回答数チェック
	/// </summary>
	void SetTextChoiceCheckEnable(
		int myPlayerId, List<List<int>> userChoiceIndexes,
		bool enable)
	{
		for (int index = 0; index < TextChoiceNum; index++)
		{
			var child = TextChoice.GetChild(index);
			var quizparts = child.Find("BtnChoiceLong/PosMultiQuizParts");

			// Disabling hides each row's mark container and skips reading userChoiceIndexes.
			if (!enable)
			{
				quizparts.gameObject.SetActive(false);
				continue;
			}
			
			quizparts.gameObject.SetActive(true);
			// The prefab copy is renamed MultiQuizParts so the paths in MultiCheckMarkPath find
			// it.
			if (quizparts.childCount <= 0)
			{
				GameObject parts
					= Instantiate(
						QuizCheckPrefab.I,
						quizparts.transform, false);
				parts.name = "MultiQuizParts";
			}

			// For example, a row list of {0, 2} with myPlayerId 2 shows marks 0 and 2. Mark 0
			// shows its first child, and mark 2, the local player's, shows its second.
			var correctIndexes = userChoiceIndexes[index];
			for (int tIndex = 0; tIndex < MultiCheckMarkPath.Length; ++tIndex)
			{
				bool isActive
					= correctIndexes.Exists(
						(targetIndex) => { return targetIndex == tIndex; });

				Transform check = quizparts.Find(MultiCheckMarkPath[tIndex]);
				check.gameObject.SetActive(isActive);
				if (!isActive)
				{
					continue;
				}

				bool isMine = (tIndex == myPlayerId);
				check.GetChild(0).gameObject.SetActive(!isMine);
				check.GetChild(1).gameObject.SetActive(isMine);
			}
		}
	}
}
