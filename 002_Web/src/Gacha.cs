/*
 * Drives the gacha menu as a two-state loop. In Select the player picks a draw on MenuGacha, and
 * CreatePerformance sends the open request, applies spent currency and rewards to the local user
 * data and builds a reveal performance. In Performance that object is ticked until it completes;
 * then ReloadGacha refreshes the viewable gacha list, restores the menu and shows bonus items one
 * by one before returning to Select. MenuGachaMasterList holds the viewable gachas keyed by master
 * id and drops entries that are no longer buyable. The advent classes wrap the reveal animations,
 * and the multi version replays a single reveal whenever a new gift comes up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Web;
using starling;

public class MenuGachaManager : MonoBehaviour
{
	/// <summary>
	/// Current menu state read by Update. It is changed only through SetScequenceId, so telemetry
	/// and the back-button action follow each change.
	/// </summary>
	private enum Sequence
	{
		None,
		Select,
		Performance
	}

	/// <summary>
	/// Payload handed over through MenuManager.DeliverObject when this menu is opened; Awake takes
	/// the master list from it.
	/// </summary>
	public class DeliverParam
	{
		public MenuGachaMasterList materialList_ = new MenuGachaMasterList();
	}

	private MenuMilestone milestone_;
	private MenuGacha gacha_;
	private MenuGachaMasterList masterList_;
	private MenuGachaPerformanceBase performance_;
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/_Common/Btn/BtnCommercialTransaction");
	private MenuWebUtility<RequestGachaOpen, ResponseGachaOpen> gachaOpenWeb_ = new MenuWebUtility<RequestGachaOpen, ResponseGachaOpen>();
	private List<DropItemData> bonusItem_;
	/// <summary>
	/// Keeps ReloadGacha from being started again on later frames while the finished performance
	/// still reports IsComplete. It is cleared at the end of ReloadGacha, after the bonus items
	/// have been shown.
	/// </summary>
	private bool isReloading_;

	private Sequence seqId_;

	private void Awake()
	{
		milestone_ = new MenuMilestone(transform, this.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleGacha");
		milestone_.AddButton(cacheObj_.I, ToGachaLowCallback);

		// masterList_ is assigned only when the delivered object is a DeliverParam; otherwise it
		// stays null and MenuGacha is built with null.
		if (SingletonBehaviour<MenuManager>.Instance.DeliverObject is DeliverParam)
		{
			var param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
			masterList_ = param.materialList_;
		}

		bonusItem_ = new List<DropItemData>();
		gacha_ = new MenuGacha(transform, masterList_);
		performance_ = null;
		isReloading_ = false;

		// Entering Select also sends the menu telemetry and registers the back button to go home.
		SetScequenceId(Sequence.Select);
	}

	private void Start()
	{
		// With no MenuManager the menu plays its own fade-in; otherwise only the shared header and
		// footer are shown.
		if (SingletonBehaviour<MenuManager>.Instance == null)
		{
			StartCoroutine(FadeIn());
		}
		else
		{
			SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(true);
		}
	}

	private void Update()
	{
		switch (seqId_)
		{
			case Sequence.Select:
				gacha_.Update();
				// A non-None TypeId means the player picked a draw. The pick is cleared at once so
				// it starts only one CreatePerformance, and the state stays Select until that
				// coroutine's request succeeds.
				if (gacha_.TypeId != MenuGacha.Type.None)
				{
					StartCoroutine(CreatePerformance(gacha_.TypeId));
					gacha_.ClearSelect();
				}
				break;

			case Sequence.Performance:
				// performance_ is null between ReloadGacha destroying it and ShowGachaBonus
				// switching back to Select, and also when CreatePerformance had no case for the
				// gacha's PerformanceId.
				if (performance_ == null)
				{
					break;
				}

				performance_.Update();
				if (performance_.IsComplete && !isReloading_)
				{
					isReloading_ = true;
					StartCoroutine(ReloadGacha());
				}
				break;
		}
	}

	private IEnumerator ReloadGacha()
	{
		isReloading_ = true;
		var webOp = new MenuWebUtility<RequestGachaGetViewableGachaList, ResponseGachaGetViewableGachaList>();
		var request = new RequestGachaGetViewableGachaList();
		yield return webOp.ExecuteCoroutine(request);

		var response = webOp.Response;

		// The drawn gacha's id is read before the list is replaced, so the plate can be refreshed
		// for that same gacha afterwards.
		var gachaId = gacha_.GetGachaData().Master.id_;

		// The master list is replaced only on a successful, non-empty response; on an error or an
		// empty list the previous entries are kept.
		if(webOp.Result != MenuWebUtility<RequestGachaGetViewableGachaList, ResponseGachaGetViewableGachaList>.ResultId.Error && response != null && 0 < response.viewable_gachas.Length)
		{
			masterList_.SetGachaId(response.viewable_gachas);
		}

		performance_.Destroy();
		performance_ = null;
		milestone_.SetActive(true);
		gacha_.RefreshPlate(gachaId);
		gacha_.SetActive(true);
		MenuRoot.HeaderFooter.SetActive(true);
		// Bonus items are shown after the menu is restored. ShowGachaBonus also switches back to
		// Select, so isReloading_ is cleared only once the whole sequence is over.
		yield return ShowGachaBonus();
		isReloading_ = false;
	}

	private IEnumerator CreatePerformance(MenuGacha.Type typeId)
	{
		var gachaData = gacha_.GetGachaData();
		var gachaInfo = gachaData.GetGachaInfo(typeId);

		// No info for this type means nothing is requested and the state stays Select.
		if (gachaInfo == null)
		{
			yield break;
		}

		var request = new RequestGachaOpen()
		{
			consumed_material_type = gachaInfo.priceData_.UsePriceItemType.ToString(),
			gacha_id = gachaInfo.masterData_.GachaId,
			gacha_roll_table_master_id = gachaInfo.masterData_.Id,
		};

		yield return gachaOpenWeb_.ExecuteCoroutine(request);

		// On a failed request nothing is charged or granted locally, and the menu stays in Select.
		if (gachaOpenWeb_.Result == MenuWebUtility<RequestGachaOpen, ResponseGachaOpen>.ResultId.Error)
		{
			yield break;
		}

		var response = gachaOpenWeb_.Response;

		// The server reports what was spent. Each consume_num is negated so the Add methods
		// subtract it; for example, a Zenny consume_num of 300 becomes AddZenny(-300). Types
		// without a case are ignored. LotteryCard uses the card id from the price data of the
		// chosen draw.
		foreach(var consumedMaterial in response.consumed_materials.SelfOrEmpty())
		{
			var amount = -consumedMaterial.consume_num;
			switch(consumedMaterial.ConsumedItemType)
			{
				case ResponseGachaOpen.ConsumeItemType.LotteryCard:
					LoadUserData.User.AddLotteryCard(gachaInfo.priceData_.LotteryCardData.MasterData.id_, amount);
					break;
				case ResponseGachaOpen.ConsumeItemType.Zenny:
					LoadUserData.User.AddZenny(amount);
					break;
				case ResponseGachaOpen.ConsumeItemType.FreeSpiritBall:
					LoadUserData.User.AddSpiritBall(false, amount);
					break;
				case ResponseGachaOpen.ConsumeItemType.ValueSpiritBall:
					LoadUserData.User.AddSpiritBall(true, amount);
					break;
			}
		}

		// Gifts for the performance are built from the rewards before they are applied. Only
		// Yaorozu items that are not bonus discharges are kept.
		var gifts = SetupGiftItem(response.rewards);

		// While the tutorial is not complete, a draw marks the tutorial gacha as done and sets the
		// restore point to QuestEnd; ShowGachaBonus later sends such players back home.
		if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
		{
			Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.QuestEnd);
			LoadUserData.User.SetPlayerDoneCondition(MenuProperty.PlayerDone.TutorialGacha, true);
			Singleton<MenuLocalDataUtility>.Instance.SendTelemetry(Telemetry.TutorialRecord.Stage.GachaFinish, true);
		}

		LoadUserData.ApplyReward(response.rewards);

		SingletonBehaviour<MenuResidentData>.Instance.SortBy();
		MenuResidentData.CollectManager.Setup();
		SetupBonusItem(response.rewards);
		// The draw's info is updated with the roll table the server names for the next draw and
		// with the server's opened count.
		var bundle = GachaRollTableMasterDataBundle.Load();
		gachaData.SetGachaInfo(
			typeId,
			bundle.GetRollTable(response.next_time_gacha_roll_table_master_id),
			response.opened_num
		);
		// The menu, its milestone bar and the header and footer are hidden for the performance;
		// ReloadGacha turns them back on.
		milestone_.SetActive(false);
		gacha_.SetActive(false);
		MenuRoot.HeaderFooter.SetActive(false);

		// Only the SpiritBall performance is handled. A Single draw shows the first gift and any
		// other type passes the whole list, so gifts[0] needs at least one Yaorozu reward.
		switch (gachaData.PerformanceId)
		{
			case (MenuGachaData.Performance.SpiritBall):
				if (typeId == MenuGacha.Type.Single)
				{
					performance_ = new MenuGachaSpiritBallPerformance(transform, gifts[0], gameObject);
				}
				else
				{
					performance_ = new MenuGachaSpiritBallPerformance(transform, gifts.ToArray(), gameObject);
				}
				break;
		}


		// The state changes only after performance_ is assigned, so Update ticks it from the next
		// frame.
		SetScequenceId(Sequence.Performance);
		yield return null;
	}

	public IEnumerator FadeIn()
	{
		milestone_.In();
		gacha_.SetActive(true);

		// Waiting while the negation holds means waiting until layer 0 of the animator is in the
		// Show state.
		yield return new WaitWhile(() => !gacha_.Animator.IsName(0, "Show"));
	}

	public IEnumerator FadeOut()
	{
		milestone_.Out();
		gacha_.SetActive(false);

		yield return new WaitWhile(() => !gacha_.Animator.IsName(0, "Hide"));
	}

	private void BackButtonCallback()
	{
		MenuManager.LoadStart(MenuManager.Scene.Home);
	}

	private void ToGachaLowCallback()
	{
		// The call is ignored while MenuGacha shows a dialog, so the page does not open over it.
		if (gacha_.IsShowDialog)
		{
			return;
		}

		MenuOpenURL.Open(MenuOpenURL.Url.GachaLaw);
	}

	/// <summary>
	/// Besides storing the state, each change sends a scene telemetry record and sets the
	/// back-button action: home in Select, and none during the performance or in any other state.
	/// </summary>
	private void SetScequenceId(Sequence seqId)
	{
		seqId_ = seqId;
		switch (seqId)
		{
			case Sequence.Select:
				Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuGachaMenu);
				MenuManager.RegisterBackButtonAction(BackButtonCallback);
				break;
			case Sequence.Performance:
				Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuGacha);
				MenuManager.RegisterBackButtonAction(null);
				break;
			default:
				MenuManager.RegisterBackButtonAction(null);
				break;
		}
	}

	private static bool IsBonusItem(Reward.How how)
	{
		// Plain and random bonus discharges are shown as bonus items, not as performance gifts.
		return how == Reward.How.BonusDischarge || how == Reward.How.RandomBonusDischarge;
	}

	private List<MenuGachaGift> SetupGiftItem(Reward rewards)
	{
		// Null rewards yield an empty list.
		if (rewards == null)
		{
			return new List<MenuGachaGift>();
		}

		return rewards.GetItemsWithReason()
			.Where(x => !IsBonusItem(x.How) && x.Type == ItemType.Yaorozu)
			.Select(x => new MenuGachaGift(x))
			.ToList();
	}

	private void SetupBonusItem(Reward rewards)
	{
		bonusItem_.Clear();
		if (rewards == null)
		{
			return;
		}

		// bonusItem_ is replaced with the converted bonus entries, and entries whose ToDropItem
		// returns null are dropped.
		bonusItem_ = rewards.GetItemsWithReason()
			.Where(x => IsBonusItem(x.How))
			.Select(x => x.ToDropItem())
			.Where(x => x != null)
			.ToList();
	}

	private IEnumerator ShowGachaBonus()
	{
		var itemWindow = SingletonBehaviour<DontDestroyObjects>.Instance.N(i => i.transform.GetComponentInChildren<MapActionGetItemWindow>());
		// A full-screen clear panel is placed as the first child of the item window.
		MenuPanelObject panel = new MenuPanelObject(itemWindow.transform, "BonusPanel", new Vector3(0, 0, 0), new Vector2(Screen.width, Screen.height), Color.clear);
		panel.Object.transform.SetAsFirstSibling();

		var getNew = gameObject.AddComponent<GetNewCharacter>();

		foreach (DropItemData item in bonusItem_)
		{
			// A new Yaorozu first plays GetNewCharacter with the panel and the header and footer
			// hidden; both are shown again once it ends.
			if (item.IsNewYaorozu)
			{
				MenuRoot.HeaderFooter.SetActive(false);
				getNew.Set(item.Id);
				panel.Object.SetActive(false);
				yield return new WaitWhile(() => getNew.IsActive);
				panel.Object.SetActive(true);
				MenuRoot.HeaderFooter.SetActive(true);
			}

			itemWindow.SetItem(item);
			itemWindow.Open();

			// Items are shown one at a time, and the next starts only after the window reports
			// IsOpenEnd.
			yield return new WaitUntil(() => itemWindow.IsOpenEnd);
		}

		// Cleanup runs after the last item, or at once when there are no bonus items.
		Destroy(getNew);
		bonusItem_.Clear();
		SetScequenceId(Sequence.Select);

		Destroy(panel.Object);

		// Players still in the tutorial are sent back home after their draw.
		if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
		{
			MenuManager.LoadStart(MenuManager.Scene.Home);
		}
	}
}

/// <summary>
/// Viewable gachas keyed by master id; Count and Keys include only buyable entries.
/// </summary>
public class MenuGachaMasterList
{
	private Dictionary<int, MenuGachaData> buffer_ = new Dictionary<int, MenuGachaData>();

	public int Count { get { return buffer_.Count(x => x.Value.Buyable); } }
	public IEnumerable<int> Keys
	{
		get
		{
			foreach (var pair in buffer_.Where(x => x.Value.Buyable))
			{
				yield return pair.Key;
			}
		}
	}

	public void SetGachaId(Web.ResponseGachaGetViewableGachaList.Gacha[] gachas)
	{
		// The whole dictionary is rebuilt. Gachas for which MenuGachaData.Load returns null are
		// left out, and Add throws if two entries share a master id.
		buffer_ = new Dictionary<int, MenuGachaData>();

		var rollTable = GachaRollTableMasterDataBundle.Load();
		var discharge = GachaDischargePatternMasterDataBundle.Load();
		foreach (var gacha in gachas.Select(x => MenuGachaData.Load(x, rollTable, discharge)).Where(x => x != null))
		{
			buffer_.Add(gacha.Master.id_, gacha);
		}
	}

	public MenuGachaData GetDataOrDefault(int key)
	{
		// An entry that is no longer buyable is removed on lookup and reported as null, the same
		// as a missing key.
		var target = buffer_.GetValueOrDefault(key);
		if (target != null && !target.Buyable)
		{
			buffer_.Remove(key);
			target = null;
		}

		return target;
	}
}

/// <summary>
/// Base for reveal animations. It owns the Advent animator object and runs a coroutine by adding a
/// MenuCoroutineComponent to its root, so each call adds another component.
/// </summary>
abstract public class MenuGachaAdventBase
{
	private MenuAnimatorObject advent_;
	private CachedGameObject cacheAdvent_ = new CachedGameObject("UI/Gacha/GachaPerformance/Advent");

	public MenuGachaAdventBase(Transform parent)
	{
		// 演出情報をロード.
		advent_ = new MenuAnimatorObject(parent, cacheAdvent_.I, "Advent");
	}

	public MenuAnimatorObject Advent { get { return advent_; } }

	public virtual void In()
	{
		advent_.Animator.In();
	}

	public virtual void Out()
	{
		advent_.Animator.Out();
	}

	public void StartCoroutine(IMenuCoroutine coroutine)
	{
		var component = advent_.RootObject.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(coroutine);
	}

	abstract public bool ClickAction();
	abstract public bool IsComplete();

	public virtual void Update()
	{
	}
}
/// <summary>
/// Wraps a single or a multi reveal, chosen by constructor overload. A standalone single reveal is
/// initialised with true; the one reused inside a multi reveal is initialised with false.
/// </summary>
public class MenuGachaAdventGift
{
	private MenuGachaAdventBase advent_;
	private bool isActive_;

	public MenuGachaAdventGift(Transform posAdvent, Transform posInfo, MenuGachaGift[] gifts, GameObject detailRootObject)
	{
		var multi = new MenuGachaAdventMulti(posAdvent, posInfo, detailRootObject);
		multi.Initialize(gifts);
		advent_ = multi;
	}
	public MenuGachaAdventGift(Transform posAdvent, Transform posInfo, MenuGachaGift gift, GameObject detailRootObject)
	{
		var single = new MenuGachaAdventSingle(posAdvent, posInfo, detailRootObject);
		single.Initialize(gift, true);
		advent_ = single;
	}

	public bool IsActive { get { return isActive_; } }
	public bool IsComplete { get { return advent_.IsComplete(); } }

	public void Update()
	{
		advent_.Update();
	}

	public void SetActive(bool isActive)
	{
		if (isActive)
		{
			advent_.In();
		}
		else
		{
			advent_.Out();

		}
		isActive_ = isActive;
	}

	public bool ClickAction()
	{
		return advent_.ClickAction();
	}

	public bool IsCloseChangeDialog()
	{
		// Only a single reveal can report the dialog-close state; a multi reveal always gives
		// false.
		var single = advent_ as MenuGachaAdventSingle;
		if(single == null)
		{
			return false;
		}

		return single.IsCloseChangeDialog;
	}
}
/// <summary>
/// Multi-gift reveal in which a prefab component steps through the gifts. Whenever it flags a new
/// gift, the shared single reveal is reinitialised for it and played.
/// </summary>
public class MenuGachaAdventMulti : MenuGachaAdventBase
{
	private MenuGachaAdventSingle single_;
	private GameObject root_;
	private GameObject detailRootObject_;

	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Menu/AdventMultiPref");
	private MenuGachaAdventMultiComponent component_;
	MenuGachaGift newComeGift_;
	private bool isShowDetail_;

	public MenuGachaAdventMulti(Transform posAdvent, Transform posInfo, GameObject detailRootObject) : base(posAdvent)
	{
		detailRootObject_ = detailRootObject;
		single_ = new MenuGachaAdventSingle(posAdvent, posInfo, detailRootObject_);
		root_ = null;
		newComeGift_ = null;

		isShowDetail_ = false;
	}
	
	public void Initialize(MenuGachaGift[] gifts)
	{
		// Calling Initialize again destroys the previous prefab instance before a new one is made.
		if (root_ != null)
		{
			GameObject.Destroy(root_);
			root_ = null;
		}

		newComeGift_ = null;

		root_ = MenuInstantiateObject.Instantiate(Advent.RootObject.transform, cacheObj_.I, "AdventMultiPref");
		component_ = root_.GetComponent<MenuGachaAdventMultiComponent>();
		component_.Initialize(gifts, detailRootObject_);

		StartCoroutine(new MenuCoroutineFunc(ProcCoroutine));
	}

	public override void Update()
	{
		if (component_.IsNewAdvent)
		{
			// newComeGift_ remembers the gift already handed to single_, so that gift is not
			// reinitialised every frame. It is reset to null after the detail finishes, which lets
			// the next gift through.
			if (newComeGift_ != component_.NowGift)
			{
				newComeGift_ = component_.NowGift;
				single_.Initialize(newComeGift_, false);
				single_.Advent.RootObject.transform.SetAsFirstSibling();
				single_.In();
			}
		}
	}

	private IEnumerator ProcCoroutine()
	{
		// Once the intro reaches Show, play speed goes back to 1 after ClickAction may have raised
		// it to skip the intro, and then the gift sequence starts.
		yield return new WaitUntil(() => Advent.Animator.IsName(0, "Show"));
		Advent.Animator.PlaySpeed = 1.0f;
		component_.ChangeStart();
	}

	/// <summary>
	/// Returns false only when the sequence is complete; every other click is consumed.
	/// </summary>
	public override bool ClickAction()
	{
		if (component_.IsShowYaorozuDetail())
		{
			return true;
		}

		// 終了イベントが走っている.
		if (component_.IsComplete)
		{
			return false;
		}

		// 登場演出が流れている.
		if (Advent.Animator.IsName(0, "In"))
		{
			// A click during the intro skips it by playing the animation at 1000 times normal
			// speed.
			Advent.Animator.PlaySpeed = 1000.0f;
			return true;
		}

		// 詳細演出.
		if (newComeGift_ == component_.NowGift)
		{
			single_.ClickAction();
			// isShowDetail_ keeps a second click from starting another wait coroutine while one is
			// already running.
			if (!isShowDetail_)
			{
				StartCoroutine(new MenuCoroutineFunc(AdventMultiInCoroutine));
			}
		}
		return true;
	}

	public override bool IsComplete()
	{
		return component_.IsComplete;
	}

	/// <summary>
	/// After the single reveal finishes it is hidden and the multi view comes back in. newComeGift_
	/// is cleared so ClickAction no longer matches NowGift.
	/// </summary>
	private IEnumerator AdventMultiInCoroutine()
	{
		isShowDetail_ = true;
		yield return new WaitUntil(() => single_.IsComplete());
		single_.Out();
		isShowDetail_ = false;
		component_.In();
		newComeGift_ = null;
	}

}
