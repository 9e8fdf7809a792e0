/*
 * Runs the present-giving conversation with a map character. OpenPresentWindow shows the
 * character's name, portrait, likability gauge and a greeting, then waits until the player uses
 * the normal or success present or presses cancel, and reports the choice as a State. The two
 * present items and the cancel button only write the shared state_ and reward_ fields. The
 * coroutine polls those fields, and the message-finished listeners read them to decide whether the
 * present buttons or the end arrow appear. After a present, OpenReaction plays the reaction prefab
 * and the character's line, opens the likability-up window and refreshes the gauge; HideWindow
 * closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using starling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapActionCommunicationWindow : MapMessageTextBase
{
	/// <summary>
	/// Pairs a cached reaction prefab, located by resource path, with the sound effect played when
	/// that prefab is spawned.
	/// </summary>
	private class Impl
	{
		public readonly CachedGameObject cacheObj_;

		public readonly Se seId_;

		public Impl(string fpath, Se seId)
		{
			cacheObj_ = new CachedGameObject(fpath);
			seId_ = seId;
		}
	}

	/// <summary>
	/// None means no answer yet. The present states come from the item callbacks and Cancel comes
	/// from the cancel button; OpenPresentWindow passes the final value to its caller.
	/// </summary>
	public enum State
	{
		None = -1,
		NormalPresent = 0,
		SuccessPresent = 1,
		Cancel = 2
	}

	private CachedComponentFinder<Transform> cachedWindow_ = new CachedComponentFinder<Transform>("ActionPointWindowCommunication");

	private CachedComponentFinder<Animator> cachedWindowAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

	private CachedComponentFinder<Transform> cachedContents_ = new CachedComponentFinder<Transform>("ContentSpace/PosPerformance");

	private CachedComponentFinder<Animator> cachedMessageAnimator_ = new CachedComponentFinder<Animator>("MessageWindowSpace/MessageWindow");

	private CachedComponentFinder<TextMeshProUGUI> cachedText_ = new CachedComponentFinder<TextMeshProUGUI>("TextMessageWindow");

	private CachedComponentFinder<Animator> messageEndAnimator_ = new CachedComponentFinder<Animator>("ScenarioArrow");

	private CachedComponentFinder<TextMeshProUGUI> cachedCharaName_ = new CachedComponentFinder<TextMeshProUGUI>("MessageWindowSpace/MessageWindow/Name/TextName");

	private CachedComponentFinder<Image> cachedCharaImage_ = new CachedComponentFinder<Image>("ContentSpace/PosChara/Chara");

	private CachedComponentFinder<Animator> cachedItemAnimator_ = new CachedComponentFinder<Animator>("SelectPresent");

	private CachedComponentFinder<Transform> cachedNormalPresent_ = new CachedComponentFinder<Transform>("SelectPresent/BtnNormal");

	private CachedComponentFinder<Transform> cachedSuccessPresent_ = new CachedComponentFinder<Transform>("SelectPresent/BtnRare");

	private CachedComponentFinder<ExButton> cachedCancelButton_ = new CachedComponentFinder<ExButton>("BtnBack/BtnCancel");

	private CachedComponentFinder<TextMeshProUGUI> cachedLikePercentText_ = new CachedComponentFinder<TextMeshProUGUI>("Likability/Val");

	private CachedComponentFinder<Slider> cachedLikeBackSlider_ = new CachedComponentFinder<Slider>("Likability/BarFirst");

	private CachedComponentFinder<Slider> cachedLikeFrontSlider_ = new CachedComponentFinder<Slider>("Likability/BarAfterFirst");

	[SerializeField]
	private MapPresentItemBuyDialog buyDialog_;

	private State state_ = State.None;

	private EventPresentTableMasterDataBundle eventPresentTables_;

	private YaorozuMessageTableMasterDataBundle yaorozuMessageTables_;

	private MapActionCommunicationPresentItem normalPresentItem_;

	private MapActionCommunicationPresentItem successPresentItem_;

	/// <summary>
	/// Null until a present is used in the current window. OpenPresentWindow resets it, and both
	/// message listeners and OpenReaction branch on it.
	/// </summary>
	private MapActionCommunicationPresentItem.LikabilityReward reward_;

	/// <summary>
	/// PlayReactionPerformance indexes this by the integer value of CommunicationReactionType; slot
	/// 0 is null, so only values 1 to 3 have a prefab and a sound.
	/// </summary>
	private readonly Impl[] ReactionPerformancePrefabs = new Impl[4]
	{
		null,
		new Impl("UI/Map/ActionPoint/ActionPointPerformanceCommunicationNormal", Se.SItembox),
		new Impl("UI/Map/ActionPoint/ActionPointPerformanceCommunicationSuccess", Se.SItemgetpopup),
		new Impl("UI/Map/ActionPoint/ActionPointPerformanceCommunicationBigSuccess", Se.SItemgetpopuprare)
	};

	private Transform Window => cachedWindow_.GetComponent(base.transform);

	private Animator WindowAnimator => cachedWindowAnimator_.GetComponent(Window);

	private Transform Performance => cachedContents_.GetComponent(Window);

	private Animator MessageAnimator => cachedMessageAnimator_.GetComponent(Window);

	private TextMeshProUGUI CachedText => cachedText_.GetComponent(MessageAnimator.transform);

	private Animator MessageEndAnimator => messageEndAnimator_.GetComponent(MessageAnimator.transform);

	private TextMeshProUGUI CharaName => cachedCharaName_.GetComponent(Window);

	private Image CharaImage => cachedCharaImage_.GetComponent(Window);

	private Animator ItemAnimator => cachedItemAnimator_.GetComponent(Window);

	private Transform NormalPresent => cachedNormalPresent_.GetComponent(Window);

	private Transform SuccessPresent => cachedSuccessPresent_.GetComponent(Window);

	private ExButton CancelButton => cachedCancelButton_.GetComponent(Window);

	private TextMeshProUGUI LikePercentText => cachedLikePercentText_.GetComponent(Window);

	private Slider LikeUnderThresholdSlider => cachedLikeBackSlider_.GetComponent(Window);

	private Slider LikeOverThresholdSlider => cachedLikeFrontSlider_.GetComponent(Window);

	protected override void OnStart()
	{
		// Each present item reports its reward through OnUseItem, tagged with its own State, so
		// the caller of OpenPresentWindow can tell which button was used.
		normalPresentItem_ = new MapActionCommunicationPresentItem(NormalPresent, buyDialog_, isSuccessItem: false, delegate(MapActionCommunicationPresentItem.LikabilityReward r)
		{
			OnUseItem(State.NormalPresent, r);
		});
		successPresentItem_ = new MapActionCommunicationPresentItem(SuccessPresent, buyDialog_, isSuccessItem: true, delegate(MapActionCommunicationPresentItem.LikabilityReward r)
		{
			OnUseItem(State.SuccessPresent, r);
		});
		// When the text finishes with no present used yet (the greeting), the present buttons
		// animate in and the message counts as finished at once. After a present (the reaction
		// line), the end arrow appears instead and the Finished listener below completes the
		// message.
		FinishedMessageUpdate.AddListener(delegate
		{
			if (reward_ == null)
			{
				ItemAnimator.SetTrigger("In");
				IsFinished = true;
			}
			else
			{
				MessageEndAnimator.SetTrigger("In");
			}
		});
		// Only the reaction line reaches this branch: it hides the arrow, plays the click sound
		// and marks the message finished.
		Finished.AddListener(delegate
		{
			if (reward_ != null)
			{
				MessageEndAnimator.Play("Hide");
				AudioManager.PlaySe(Se.SClick);
				IsFinished = true;
			}
		});
		CancelButton.onClick.AddListener(OnCancel);
		CancelButton.SetButtonSE(ExButton.SEType.Cancel);
		// Both master tables are loaded once here with id 0 and searched later by SetParam and the
		// message lookups, so those must not run before OnStart.
		eventPresentTables_ = ResourceLoader.Load<EventPresentTableMasterDataBundle>(0, ResourceLoader.DataFolder.EventPresentTable);
		yaorozuMessageTables_ = ResourceLoader.Load<YaorozuMessageTableMasterDataBundle>(0, ResourceLoader.DataFolder.YaorozuMessageTable);
	}

	/// <summary>
	/// Sets state_ together with reward_, so the WaitWhile in OpenPresentWindow ends at its next
	/// check and result receives the matching present state.
	/// </summary>
	private void OnUseItem(State state, MapActionCommunicationPresentItem.LikabilityReward reward)
	{
		state_ = state;
		reward_ = reward;
	}

	/// <summary>
	/// Leaves reward_ null, so the window's result is Cancel and a later OpenReaction does nothing.
	/// </summary>
	private void OnCancel()
	{
		state_ = State.Cancel;
	}

	/// <summary>
	/// Empty: the message area stays as it is until HideWindow closes the whole window.
	/// </summary>
	public override void HideMessage()
	{
	}

	public override IEnumerator WaitForHideMessage()
	{
		yield break;
	}

	public IEnumerator OpenPresentWindow(int actionPointId, string message, MapActionCommunicationMasterData data, Action<State> result)
	{
		int yaorozuId = data.yaorozuId_;
		SetParam(actionPointId, yaorozuId, data);
		reward_ = null;
		state_ = State.None;
		// This is the likability before any present, and here it only picks the greeting's
		// likability tier.
		int oldLikability = LoadUserData.User.YaorozuLikabilityList.GetLikability(yaorozuId);
		WindowAnimator.gameObject.SetActive(true);
		// Cleared before the In animation so text from an earlier opening does not show while the
		// window animates in.
		SetText(string.Empty);
		yield return WindowAnimator.PlayUpdate("In");
		// A null or empty message falls back to a random greeting for the character's current
		// likability tier.
		if (message.IsNullOrEmpty())
		{
			message = GetCharaGreeingMessage(yaorozuId, oldLikability);
		}
		yield return ShowMessage(message, DefaultMessageSpeed);
		// Checked every frame until a present reports a reward or the cancel button changes
		// state_.
		yield return new WaitWhile(() => reward_ == null && state_ == State.None);
		// The present buttons animate out whichever way the wait ended, before state_ is reported.
		ItemAnimator.SetTrigger("Out");
		result(state_);
	}

	/// <summary>
	/// Does nothing when the last window ended by cancel (reward_ null), so result is then never
	/// invoked. oldLikability picks the message tier and is passed to the likability-up window,
	/// while the gauge callback reads the stored likability.
	/// </summary>
	public IEnumerator OpenReaction(int yaorozuId, int oldLikability, Action<CommunicationReactionType> result)
	{
		if (reward_ != null)
		{
			yield return PlayReactionPerformance(yaorozuId, oldLikability, reward_.type_);
			yield return SingletonBehaviour<MapActionHud>.Instance.OpenLikabilityUpWindow(reward_.likability_, oldLikability, delegate
			{
				SetLikabilityGauge(yaorozuId);
			});
			result?.Invoke(reward_.type_);
		}
	}

	/// <summary>
	/// Skips the Out animation when the animator is already in Hide, so closing twice does not
	/// replay it, then deactivates Window in either case.
	/// </summary>
	public IEnumerator HideWindow()
	{
		if (!WindowAnimator.IsState("Hide", 0))
		{
			yield return WindowAnimator.PlayUpdate("Out");
		}
		Window.gameObject.SetActive(false);
	}

	private IEnumerator PlayReactionPerformance(int yaorozuId, int likability, CommunicationReactionType type)
	{
		Impl impl = ReactionPerformancePrefabs[(int)type];
		GameObject obj = UnityEngine.Object.Instantiate(impl.cacheObj_.I, Performance, worldPositionStays: false);
		yield return null;
		Animator animator = obj.GetComponentInChildren<Animator>();
		animator.SetTrigger("In");
		AudioManager.PlaySe(impl.seId_);
		// The line uses reward_.type_ rather than the type parameter, and the likability passed in
		// for its tier.
		yield return ShowMessage(GetCharaMessage(yaorozuId, likability, reward_.type_), DefaultMessageSpeed);
		// The spawned object is destroyed only after its animator reaches Hide, so this coroutine
		// lasts as long as the performance.
		yield return new WaitWhile(() => !animator.IsState("Hide", 0));
		UnityEngine.Object.DestroyObject(obj);
	}

	protected override void SetText(string message)
	{
		CachedText.text = message;
	}

	private void SetParam(int actionPointId, int yaorozuId, MapActionCommunicationMasterData data)
	{
		YaorozuMasterData yaorozuMasterData = YaorozuMasterData.Load(yaorozuId);
		// The name is set only when master data loads; otherwise the previous name stays.
		if ((bool)yaorozuMasterData)
		{
			CharaName.text = yaorozuMasterData.character_.nickName_;
		}
		// The present buttons are updated only when a table row matches eventPresentTableId_;
		// otherwise they keep their previous items.
		EventPresentTableMasterData eventPresentTableMasterData = eventPresentTables_.values_.FirstOrDefault((EventPresentTableMasterData e) => e.id_ == data.eventPresentTableId_);
		if (eventPresentTableMasterData != null)
		{
			normalPresentItem_.SetItem(actionPointId, data.id_, eventPresentTableMasterData.normalItemId_);
			successPresentItem_.SetItem(actionPointId, data.id_, eventPresentTableMasterData.successItemId_);
		}
		Sprite sprite = ResourceLoader.Load<Sprite>(yaorozuId, ResourceLoader.DataFolder.ChaImage);
		CharaImage.sprite = sprite;
		SetLikabilityGauge(yaorozuId);
	}

	private void SetLikabilityGauge(int yaorozuId)
	{
		YaorozuMasterData yaorozuMasterData = YaorozuMasterData.Load(yaorozuId);
		// Without master data, the bars and label keep their previous values.
		if ((bool)yaorozuMasterData)
		{
			int likability = LoadUserData.User.YaorozuLikabilityList.GetLikability(yaorozuId);
			// Ratio to GraceThreshold. For example, likability 300 with threshold 200 gives 1.5,
			// so the back bar is full and num2 is 150.
			float num = 1f * (float)likability / (float)yaorozuMasterData.GraceThreshold;
			LikeUnderThresholdSlider.value = Mathf.Clamp01(num);
			int num2 = Mathf.FloorToInt(num * 100f);
			if (num2 <= 100)
			{
				LikeOverThresholdSlider.value = 0f;
			}
			else
			{
				// 101 to 200 percent map to 1 to 100, and 201 to 300 wrap again to 1 to 100. For
				// 150 this is (49 % 100 + 1) = 50, multiplied by DefaultMessageSpeed.
				LikeOverThresholdSlider.value = ((num2 - 101) % 100 + 1) * DefaultMessageSpeed;
			}
			// The label never shows more than 100, even while the front bar is filling.
			LikePercentText.text = Mathf.Min(100, num2).ToString();
		}
	}

	/// <summary>
	/// Filters message rows by character, the Greeting reaction and the likability tier. The lambda
	/// passed to N takes the row at an index from RandomUtility.Range(0, count - 1).
	/// </summary>
	private string GetCharaGreeingMessage(int yaorozuId, int likability)
	{
		LikabilityType likabilityType = GetLikabilityType(yaorozuId, likability);
		IEnumerable<YaorozuMessageTableMasterData> enumerable = from y in yaorozuMessageTables_.values_
			where y.yaorozuId_ == yaorozuId && y.reactionType_ == CommunicationReactionType.Greeting && y.likabilityType_ == likabilityType
			select y;
		return enumerable.N((IEnumerable<YaorozuMessageTableMasterData> table) => table.ElementAt(RandomUtility.Range(0, table.Count() - 1)).message_);
	}

	/// <summary>
	/// Same lookup as the greeting, but for the given reaction type.
	/// </summary>
	private string GetCharaMessage(int yaorozuId, int likability, CommunicationReactionType reactionType)
	{
		LikabilityType likabilityType = GetLikabilityType(yaorozuId, likability);
		IEnumerable<YaorozuMessageTableMasterData> enumerable = from y in yaorozuMessageTables_.values_
			where y.yaorozuId_ == yaorozuId && y.reactionType_ == reactionType && y.likabilityType_ == likabilityType
			select y;
		return enumerable.N((IEnumerable<YaorozuMessageTableMasterData> table) => table.ElementAt(RandomUtility.Range(0, table.Count() - 1)).message_);
	}

	/// <summary>
	/// Turns likability into a whole percent of GraceThreshold capped at 100, then into tier
	/// buckets of 100 / (ValueNum - 1) percent. For example, if ValueNum returns 5, buckets are 25
	/// wide, so 60 percent gives tier 2 and 100 percent or more gives tier 4.
	/// </summary>
	private LikabilityType GetLikabilityType(int yaorozuId, int likability)
	{
		YaorozuMasterData yaorozuMasterData = YaorozuMasterData.Load(yaorozuId);
		int num = Mathf.FloorToInt((float)likability / (float)yaorozuMasterData.GraceThreshold * 100f);
		num = Mathf.Min(num, 100);
		return (LikabilityType)(num / (100 / (EnumEx.ValueNum<LikabilityType>() - 1)));
	}
}
