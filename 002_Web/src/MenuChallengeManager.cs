/*
 * Drives the challenge list screen. Awake takes the challenge list delivered by MenuManager, or an
 * empty one, loads each entry's master data and splits the entries by category into three
 * MenuChallengeContents groups that share one grid. It also wires the three tab toggles. Start
 * restores the saved tab from LoadUserData and attaches that group to the grid. The reached toggle
 * on the milestone header switches every group between reached and not-reached mode behind a
 * fade-out and fade-in. Tapping a plate opens the shared MenuChallengeDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using TMPro;
using Web;


public class MenuChallengeManager : MonoBehaviour
{
	/// <summary>
	/// Tab selection. The chosen value is stored in LoadUserData.Data.ChallengeMode and used as the
	/// key into dict_.
	/// </summary>
	public enum Mode
	{
		Normal = 0,
		Daily,
		Event,
	}

	private MenuMilestone milestone_;
	private MenuAnimatorObject layout_;

	private RectTransform gridRoot_;

	private Scrollbar scrollbar_;

	/// <summary>
	/// Payload handed over through MenuManager.DeliverObject. Awake reads it back with an as-cast
	/// to this type.
	/// </summary>
	public class DeliverParam
	{
		private MenuChallengeMasterList masterList_;

		public DeliverParam(ResponseChallengeGetViewableChallengeList.Challenge[] challenges)
		{
			masterList_ = new MenuChallengeMasterList(challenges);
		}

		public MenuChallengeMasterList MasterList
		{
			get { return masterList_; }
		}
	}

	private MenuChallengeContents normal_;

	private MenuChallengeContents daily_;

	private MenuChallengeContents event_;

	private MenuChallengeDialog dialog_;

	private MenuChallengeMasterList masterList_;

	private Toggle reached_;

	private starling.CachedGameObject cacheList_ = new starling.CachedGameObject("UI/Challenge/Challenge");

	private starling.CachedGameObject cacheTgl_ = new starling.CachedGameObject("UI/_Common/Btn/BtnAchievement");

	/// <summary>
	/// チャレンジ達成状況自作ロード.
	/// </summary>
	[Conditional("TL_DEBUG")]
	private void LOAD_RANDOM()
	{
		if (0 >= masterList_.List.Count) {
			List<ChallengeMasterData> masterList = new List<ChallengeMasterData>();
			
			foreach (var input in masterList.SelfOrEmpty()) {
				masterList_.List.Add(new MenuChallengeParam(input.id_, 0, false));
			}
		}
	}

	private void Awake()
	{
		// If DeliverObject is missing or of another type, the as-cast yields null and an empty
		// list is used, so the screen still builds with no plates.
		DeliverParam deliverParam = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
		if (deliverParam == null) {
			deliverParam = new DeliverParam(new ResponseChallengeGetViewableChallengeList.Challenge[] { });
		}
		masterList_ = deliverParam.MasterList;
		// Master data has to be loaded before the category filters below, because they read
		// param.MasterData.category_.
		masterList_.List.ForEach((MenuChallengeParam param) => {
			param.Load();
		});

		// Common and Special both go to the Normal tab, Routine goes to Daily and Event goes to
		// Event. An entry with any other category lands in no tab.
		List<MenuChallengeParam> normalParams = masterList_.List.Where((param) => { return (param.MasterData.category_ == ChallengeCategory.Common || param.MasterData.category_ == ChallengeCategory.Special); }).ToList();
		List<MenuChallengeParam> dailyParams = masterList_.List.Where((param) => { return (param.MasterData.category_ == ChallengeCategory.Routine); }).ToList();
		List<MenuChallengeParam> eventParams = masterList_.List.Where((param) => { return (param.MasterData.category_ == ChallengeCategory.Event); }).ToList();

		milestone_ = new MenuMilestone(transform, this.gameObject.name + "Milestone");
		milestone_.Title.text = string.Empty;

		layout_ = new MenuAnimatorObject(this.transform, cacheList_.I, "Challenge");

		var layoutRoot = layout_.RootObject.transform;
		gridRoot_ = layoutRoot.Find("List/Scroll View/Viewport/ListLayout") as RectTransform;
		scrollbar_ = layoutRoot.Find("List/Scroll View/Scrollbar").GetComponent<Scrollbar>();

		UnityEngine.UI.GridLayoutGroup grid = gridRoot_.GetComponent<UnityEngine.UI.GridLayoutGroup>();
		grid.childAlignment = TextAnchor.UpperLeft;

		// All three groups share one grid. Which group is visible depends on which one is parented
		// to gridRoot_ through SetParent.
		normal_ = new MenuChallengeContents("Normal", grid, normalParams, OpenDialog);
		daily_ = new MenuChallengeContents("Daily", grid, dailyParams, OpenDialog);
		event_ = new MenuChallengeContents("Event", grid, eventParams, OpenDialog);

		dict_ = new Dictionary<Mode, Toggle>();

		Toggle val = layoutRoot.Find("ChallengeBtnTag/TglNormal").GetComponent<Toggle>();
		val.onValueChanged.AddListener((bool value) =>
		{
			SetChallengeToggle(value, Mode.Normal);
		});
		dict_[Mode.Normal] = val;

		val = layoutRoot.Find("ChallengeBtnTag/TglDaily").GetComponent<Toggle>();
		val.onValueChanged.AddListener((bool value) =>
		{
			SetChallengeToggle(value, Mode.Daily);
		});
		dict_[Mode.Daily] = val;

		val = layoutRoot.Find("ChallengeBtnTag/TglEvent").GetComponent<Toggle>();
		val.onValueChanged.AddListener((bool value) =>
		{
			SetChallengeToggle(value, Mode.Event);
		});
		dict_[Mode.Event] = val;

		dialog_ = new MenuChallengeDialog(this.transform);
	}

	private void OnDestroy()
	{
		normal_.Destroy();
		daily_.Destroy();
		event_.Destroy();
	}

	private Dictionary<Mode, Toggle> dict_;

	// Use this for initialization
	private void Start()
	{
		Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuChallengeList);

		// FadeIn is started here only when no MenuManager instance exists.
		if (SingletonBehaviour<MenuManager>.Instance == null) {
			StartCoroutine(FadeIn());
		}

		MenuManager.RegisterBackButtonAction(BackButtonCallback);

		// The reached toggle starts off, so the first SwitchMode call puts all groups in NotReach
		// mode with the plain title.
		reached_ = milestone_.AddToggle(cacheTgl_.I, false, SwitchToggle);
		SwitchMode(reached_.isOn);


		switch (Singleton<LoadUserData>.Instance.Data.ChallengeMode) {
			case Mode.Normal: normal_.SetParent(gridRoot_); break;
			case Mode.Daily: daily_.SetParent(gridRoot_); break;
			case Mode.Event: event_.SetParent(gridRoot_); break;
		}
		// Turning on the saved tab's toggle fires SetChallengeToggle. That returns early because
		// the mode already matches, so the group attached above is not re-parented.
		dict_[Singleton<LoadUserData>.Instance.Data.ChallengeMode].isOn = true;
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public IEnumerator FadeIn()
	{
		milestone_.In();
		layout_.Animator.In();
		// Completes once layer 0 of the milestone animator is in the Show state. The layout_
		// animation is not waited on.
		yield return new WaitWhile(() => { return !milestone_.Animator.IsName(0, "Show"); });
	}

	public IEnumerator FadeOut()
	{
		milestone_.Out();
		layout_.Animator.Out();
		yield return new WaitWhile(() => { return !milestone_.Animator.IsName(0, "Hide"); });
	}

	private void BackButtonCallback()
	{
		MenuManager.LoadStart(MenuManager.Scene.Home);
	}

	private void SetChallengeToggle(bool isTrue, Mode modeId)
	{
		// Only a toggle turning on triggers a switch. The off event is ignored.
		if (!isTrue) {
			return;
		}

		if (Singleton<LoadUserData>.Instance.Data.ChallengeMode == modeId) {
			//if there is not chanege, retun.
			return;
		}

		Singleton<LoadUserData>.Instance.Data.ChallengeMode = modeId;
		scrollbar_.value = 1;
		switch (Singleton<LoadUserData>.Instance.Data.ChallengeMode) {
			// One group is parented to gridRoot_ and the other two are detached with null.
			case Mode.Normal: normal_.SetParent(gridRoot_); daily_.SetParent(null); event_.SetParent(null);
				break;
			case Mode.Daily: normal_.SetParent(null); daily_.SetParent(gridRoot_); event_.SetParent(null);
				break;
			case Mode.Event: normal_.SetParent(null); daily_.SetParent(null); event_.SetParent(gridRoot_);
				break;
		}
	}

	private void SwitchMode(bool isReached)
	{
		// isReached true selects Reach mode and the received-title key. False selects NotReach and
		// the plain title key.
		bool isNotReached = !isReached;
		MenuChallengeContents.Mode mode = MenuChallengeContents.Mode.Reach;
		string title = "MenuTitleChallengeReceived";

		if (isNotReached) {
			title = "MenuTitleChallenge";
			mode = MenuChallengeContents.Mode.NotReach;
		}

		normal_.SetMode(mode);
		daily_.SetMode(mode);
		event_.SetMode(mode);

		milestone_.Title.text = MixedTextMasterData.GetValue(title);
		dialog_.SetActive(false);
	}
		
	private void SwitchToggle(bool isTrue)
	{
		StartCoroutine(SwitchToggleCoroutine(isTrue));
	}

	private IEnumerator SwitchToggleCoroutine(bool isTrue)
	{
		// The transparent, full-screen SwitchGuard panel exists only for the fade-out, mode switch
		// and fade-in, and is destroyed at the end.
		MenuPanelObject panel = new MenuPanelObject(this.transform, "SwitchGuard",
			new Vector3(0, 0, 0), new Vector2(Screen.width, Screen.height), new Color(0, 0, 0, 0.0f));

		yield return this.FadeOut();

		// The switch happens while the screen is faded out, so the regrouped plates appear only
		// during the fade-in.
		this.SwitchMode(isTrue);

		yield return this.FadeIn();

		Destroy(panel.Object);
	}

	// ダイアログ表示
	private void OpenDialog(MenuChallengeParam param)
	{
		string title = param.MasterData.title_;
		string message = param.MasterData.description_;
		string reward = MixedTextMasterData.GetValue("MenuDialogChallengeMessage");
		// The special icon shows only for Special-category challenges, and the clear icon follows
		// param.IsCleared. The reward text is one fixed message, not a per-challenge value.
		dialog_.Setup(title, message, reward, param.MasterData.category_ == ChallengeCategory.Special, param.IsCleared);
	}
}
