/*
 * Drives the gathering dialogs, with one window per gathering type except HoleDig, which Start
 * skips. Start wires each window's buttons: target buttons and the cancel button write the yes/no
 * answer into dialogResult_, and item toggles record the chosen slot in local save data.
 * OpenWindow shows a window, fills it through SetWindowParam, waits for an answer and reports it
 * through the callback. PlayAnimation plays a per-type performance prefab with its sound effect.
 * The prefab is created on first use and reused after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MapActionGatheringWindow : MonoBehaviour
{
	/// <summary>
	/// Indexed by casting MapActionGatheringType to int, in the same order as AnimationPrefabs and
	/// AnimationSes. The fourth slot is null and has no window.
	/// </summary>
	readonly private CachedComponentFinder<Transform>[] cachedWindows_ = new CachedComponentFinder<Transform>[] {
		new CachedComponentFinder<Transform>("ActionPointWindowMining"),
		new CachedComponentFinder<Transform>("ActionPointWindowFishing"),
		new CachedComponentFinder<Transform>("ActionPointWindowInsectCatch"),
		null,
	};
	readonly private starling.CachedGameObject[] AnimationPrefabs = new starling.CachedGameObject[] {
		new starling.CachedGameObject("UI/Map/ActionPoint/ActionPointPerformanceMining"),
		new starling.CachedGameObject("UI/Map/ActionPoint/ActionPointPerformanceFishing"),
		new starling.CachedGameObject("UI/Map/ActionPoint/ActionPointPerformanceInsectCatch"),
		null,
	};

	/// <summary>
	/// Unlike the two arrays above, all four slots hold a sound effect, so PlayAnimation can pick
	/// one for every index.
	/// </summary>
	readonly private Se[] AnimationSes = new Se[] {
		Se.SPickel,
		Se.SFishing,
		Se.SInsectcatch,
		Se.SDig,
	};

	/// <summary>
	/// Holds the Animator of each instantiated performance prefab, so PlayAnimation creates at most
	/// one instance per type.
	/// </summary>
	private Dictionary<MapActionGatheringType, Animator> openAnimatorList_ = new Dictionary<MapActionGatheringType, Animator>();
	/// <summary>
	/// Null while a window waits for input. OnOpen sets it, and OpenWindow resumes as soon as it
	/// has a value.
	/// </summary>
	private bool? dialogResult_ = null;

	private QuestGameData GameData
	{
		get
		{
			return MapBody.Available ? MapBody.Instance.GameData : null;
		}
	}

	enum ItemRarity
	{
		Normal,
		Silver,
		Gold,
	}

	private IEnumerable<MapItemData> GetNeedMapItems(MapActionGatheringType type)
	{
		// When the map isn't available, GameData is null and this yields an empty sequence. Every
		// item slot above 0 then reads as unavailable.
		return GameData == null ? Enumerable.Empty<MapItemData>() : GameData.GetMapItems(MapItemProperty.GetMapItemType(type));
	}

	void Start()
	{
		foreach (MapActionGatheringType type in Enum.GetValues(typeof(MapActionGatheringType)))
		{
			switch (type)
			{
				case MapActionGatheringType.HoleDig://穴掘りは省く
					continue;
			}
			foreach (Transform target in GetTargetSpace(type)) {
				// Every target button counts as a "yes" answer.
				target.GetComponentInChildren<Button>().onClick.AddListener(() => { OnOpen(true); });
			}

			//アイテム
			int toggleIndex = 0;
			foreach (Transform item in GetItemSpace(type))
			{
				// The per-iteration copy gives each lambda its own slot number. For example, the
				// third toggle always reports 2 rather than the counter's final value.
				int index = toggleIndex++;
				item.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
				{
					// Toggles in a group also fire when switching off, so only the one turning on
					// is recorded.
					if (isOn)
						OnItemToggle(type, index);
				});
			}

			//キャンセル
			var cancel = GetCancelButton(type);
			cancel.onClick.AddListener(() => { OnOpen(false); });
			cancel.SetButtonSE(ExButton.SEType.Cancel);

			// Windows start hidden until OpenWindow activates them.
			GetWindow(type).gameObject.SetActive(false);
		}
	}

	void OnOpen(bool isYes)
	{
		dialogResult_ = isYes;
	}

	void OnItemToggle(MapActionGatheringType type, int index)
	{
		// Keeps at most one record per type: an existing record is updated, otherwise a new one is
		// appended. The save happens immediately either way.
		var data = Singleton<LocalSaveData.Body>.Instance.gatheringDataList_.FirstOrDefault(d => d.type_ == type);
		if (data != null)
		{
			data.lastFocusIndex_ = index;
		}
		else
		{
			Singleton<LocalSaveData.Body>.Instance.gatheringDataList_.Add(
				new MapActionGatheringData()
				{
					type_      = type,
					lastFocusIndex_ = index,
				});
		}

		// 即時保存
		Singleton<LocalSaveData.Body>.Instance.Save();
	}

	/// <summary>
	/// SetWindowParam runs before the "In" animation so the window is filled when it appears.
	/// dialogResult_ is cleared before waiting so an earlier answer cannot end the wait at once.
	/// The callback fires before the window is hidden.
	/// </summary>
	public IEnumerator OpenWindow(MapActionGatheringMasterData data, bool isNoNeedItem, Action<bool> resultCallback)
	{
		MapActionGatheringType type = data.type_;
		var window = GetWindow(type).GetComponent<Animator>();
		window.gameObject.SetActive(true);

		SetWindowParam(data, isNoNeedItem);
		dialogResult_ = null;

		yield return window.PlayUpdate("In");

		yield return new WaitUntil(() => dialogResult_.HasValue);

		yield return window.PlayUpdate("Out");

		resultCallback(dialogResult_.Value);
		window.gameObject.SetActive(false);
	}

	public IEnumerator PlayAnimation(MapActionGatheringType type)
	{
		var animator = null as Animator;
		if (openAnimatorList_.ContainsKey(type))
		{
			animator = openAnimatorList_[type];
		}
		else
		{
			// The instance is parented to this window without keeping world position, and its
			// child Animator is cached for later calls.
			var obj = UnityEngine.Object.Instantiate(AnimationPrefabs[(int)type].I, transform, false);
			animator = obj.GetComponentInChildren<Animator>();
			openAnimatorList_.Add(type, animator);
		}
		animator.gameObject.SetActive(true);
		animator.Play(Animator.StringToHash("State"), 0, 0);
		var source = AudioManager.PlaySe(AnimationSes[(int)type]);
		// Waiting one frame lets the restarted state show up in GetCurrentAnimatorStateInfo before
		// normalizedTime is tested.
		yield return null;
		// Ends when the state reaches its end, or early when the left mouse button is released, so
		// the player can skip.
		yield return new WaitUntil(()=> animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 || Input.GetMouseButtonUp(0));
		AudioManager.StopSe(source);
		animator.gameObject.SetActive(false);
	}

	private void SetWindowParam(MapActionGatheringMasterData data, bool isNoNeedItem)
	{
		MapActionGatheringType type = data.type_;

		var needItems = GetNeedMapItems(type);

		//アイテム
		var actionData = Singleton<LocalSaveData.Body>.Instance.gatheringDataList_.FirstOrDefault(d => d.type_ == type);
		var focusIndex = actionData != null ? actionData.lastFocusIndex_ : 0;
		var itemSpace = GetItemSpace(type);
		// Walking slots from highest to lowest lets an unavailable focus slide down repeatedly.
		// For example, with focus 3 and slots 3 and 2 both empty, i=3 moves focus to 2 and i=2
		// moves it to 1.
		for (int i = itemSpace.childCount - 1; i >= 0; --i)
		{
			var item = itemSpace.GetChild(i).GetComponent<Toggle>();
			// An item belongs to the toggle slot whose index equals its EffectValue.
			var needItem = needItems.FirstOrDefault(m => m.MasterData.EffectValue == i);
			// Slot 0 is always selectable, so the downward slide stops at 0 at the latest.
			bool isContainsNeed = i <= 0 || (needItem != null && needItem.Num > 0);
			if (focusIndex == i && !isContainsNeed)
			{
				focusIndex -= 1;
			}
			item.interactable = isContainsNeed ;
			// Only slots above 0 have a count label.
			if ( i > 0 )
			{
				var text = item.transform.GetChildComponent<TextMeshProUGUI>("Normal/TextCount");
				text.text = needItem.N(m => m.DisplayNum).ToString();
			}
		}

		// Sound is muted while the state is set, and ToggleEvent refreshes the toggle's visuals.
		// Changing isOn can also fire the listener from Start, which saves the index.
		Action<Toggle, bool> SetToggle = (toggle, isOn) =>
				{
					var toggleComponent = toggle.GetComponent<ToggleEventComponent>();
					toggleComponent.IsCallSe = false;
					toggle.isOn = isOn;
					toggleComponent.ToggleEvent();
					toggleComponent.IsCallSe = true;
				};
		for (int i = 0; i < itemSpace.childCount; i++)
		{
			var item = itemSpace.GetChild(i).GetComponent<Toggle>();
			SetToggle(item, focusIndex == i);
		}
		// The corrected focus is written back only when a record already exists.
		if (actionData != null) actionData.lastFocusIndex_ = focusIndex;

		//ターゲット
		var targetSpace = GetTargetSpace(type);
		// Every target is hidden first, then exactly selectNum_ of them are shown below.
		foreach (Transform target in targetSpace)
		{
			target.gameObject.SetActive(false);
		}

		var randomTargetArray = Enumerable.Range(0, targetSpace.childCount).ToList();

		// The first three targets come from fixed bands, indices 0–1, 2–3 and 4–6. Any further
		// ones are drawn at random from the remaining pool. For example, selectNum_ 5 gives one of
		// 0/1, one of 2/3, one of 4/5/6, plus two random leftovers.
		if (data.selectNum_ >= 1)
			GetTargetPoint(type, CalcPoint(0, 2, randomTargetArray)).gameObject.SetActive(true);
		if (data.selectNum_ >= 2)
			GetTargetPoint(type, CalcPoint(2, 2, randomTargetArray)).gameObject.SetActive(true);
		if (data.selectNum_ >= 3)
			GetTargetPoint(type, CalcPoint(4, 3, randomTargetArray)).gameObject.SetActive(true);

		// Each pick is removed from the pool, so no target is chosen twice.
		for (int i = 4; i <= data.selectNum_; i++)
		{
			var rand = RandomUtility.Range(0, randomTargetArray.Count);
			GetTargetPoint(type, randomTargetArray[rand]).gameObject.SetActive(true);
			randomTargetArray.RemoveAt(rand);
		}
	}

	// ターゲットの配置は、それぞれ決められた配置で行う
	private int CalcPoint(int offset, int randMax, List<int> remainPoints)
	{
		// The integer Random.Range excludes its maximum, so the result lies in offset to
		// offset+randMax-1. Removing the pick from the pool keeps the random loop from reusing it.
		var point = UnityEngine.Random.Range(0, randMax) + offset;
		remainPoints.Remove(point);
		return point;
	}

	private Transform GetWindow(MapActionGatheringType type)
	{
		return this.cachedWindows_[(int)type].GetComponent(transform);
	}

	private Transform GetTargetSpace(MapActionGatheringType type)
	{
		Transform result = this.GetWindow(type);
		return result.Find("TargetBtnSpace");
	}

	private Transform GetItemSpace(MapActionGatheringType type)
	{
		Transform result = this.GetWindow(type);
		return result.Find("ItemSpaceToggle");
	}

	private Transform GetTargetPoint(MapActionGatheringType type, int pointIndex)
	{
		Transform result = this.GetTargetSpace(type);
		// The index is zero-padded to two digits, so index 4 finds "PosTargetBtn04".
		return result.Find(string.Format("PosTargetBtn{0:D2}", pointIndex));
	}

	private ExButton GetCancelButton(MapActionGatheringType type)
	{
		Transform window = GetWindow(type);
		return window.GetChildComponent<ExButton>("BtnCancelSpace/BtnCancel");
	}
}
