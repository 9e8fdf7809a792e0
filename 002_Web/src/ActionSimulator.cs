using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ActionTester internal save data class
/// </summary>
[System.Serializable]
public class ActionSimulatorData
{
	/// <summary>
	/// Defaults to 1 so a fresh save shows a usable action number in the input field.
	/// </summary>
	public int actionId_ = 1;
	public List<BattleStartUpCharaData> partyList_;

	/// <summary>
	/// Set party data
	/// </summary>
	/// <param name="partyList"></param>
	public void SetParty(List<BattleYaorozuData> partyList)
	{
		// Rebuilds the list each call, so a previous party never survives; null slots are skipped,
		// so the count can be below the editor's slot count.
		partyList_ = new List<BattleStartUpCharaData>();

		foreach (var yaorozu in partyList)
		{
			if (yaorozu == null)
			{
				continue;
			}

			partyList_.Add(new BattleStartUpCharaData(yaorozu));
		}
	}
}

/// <summary>
/// アクションポイント検証ツール
/// </summary>
public class ActionSimulator : SingletonBehaviour<ActionSimulator>
{
	// 現在実行中のアクション
	private IEnumerator currentAction_ = null;

	// Dictionary of all action points
	private Dictionary<int, ActionPointMasterData> ActionPoints { get; set; }

	/// <summary>
	/// Save data
	/// </summary>
	ActionSimulatorData saveData_ = null;
	public ActionSimulatorData SaveData
	{
		get
		{
			// Lazily created so SaveData and PartyList never return null before Load finishes,
			// though partyList_ itself may still be null.
			if (saveData_ == null)
			{
				saveData_ = new ActionSimulatorData();
			}
			return saveData_;
		}

		private set
		{
			saveData_ = value;
		}
	}

	// Party list
	public List<BattleStartUpCharaData> PartyList
	{
		get { return SaveData.partyList_; }
	}

	/// <summary>
	/// Focus object flag
	/// </summary>
	public bool IsFocus { get; private set; }

	/// <summary>
	/// アクションID入力フィールド
	/// </summary>
	[SerializeField]
	private InputField actionId_ = null;

	/// <summary>
	/// Camera object
	/// </summary>
	[SerializeField]
	private Camera camera_ = null;

	/// <summary>
	/// Event system
	/// </summary>
	[SerializeField]
	private EventSystem eventSystem_ = null;

	/// <summary>
	/// On battle start delegate
	/// </summary>
	private System.Action<List<BattleCharacterData>, BattleGameData> onBattleStart_ = null;

	/// <summary>
	/// Start this instance
	/// </summary>
	void Start()
	{
		// Logs and asks to quit on every start; Application.Quit does not stop this method, so the
		// steps below still run in the editor.
		Debug.LogError("WEB_CONNECT_ENABLEをDefine Symbolに定義した状態でActionTesterは許可されません");
		Application.Quit();

		DontDestroyObjects.LoadIfNotExits();

		IsFocus = true;

		// Action points must be indexed before any Action call, since GetActionPoint reads this
		// dictionary.
		LoadAllActionPoints();

		StartCoroutine(Load());
	}

	/// <summary>
	/// Load all action points
	/// </summary>
	private void LoadAllActionPoints()
	{
		ActionPoints = new Dictionary<int, ActionPointMasterData>();

		foreach (ActionPointMasterData data in ActionPointDataBundle.LoadAllActionPoints())
		{
			// Dictionary.Add throws on a duplicate id_, so action point ids must be unique.
			ActionPoints.Add(data.id_, data);
		}
	}

	/// <summary>
	/// Load save data
	/// </summary>
	/// <returns></returns>
	private IEnumerator Load()
	{
		// 保存データを読み込んでいる間は UIは見えないように設定しておく
		gameObject.GetComponent<Canvas>().enabled = false;
		// User identity and local save data load first; the local save read below depends on them.
		yield return Singleton<UserIdentifier.Body>.Instance.Load();
		yield return Singleton<LocalSaveData.Body>.Instance.Load();

		using (var loadSync = SaveLoadUtility.LoadByLocal<ActionSimulatorData>())
		{
			yield return loadSync;

			// Result may be null if nothing was saved; the SaveData getter then supplies a default
			// instance.
			SaveData = loadSync.Result;
		}

		actionId_.text = SaveData.actionId_.ToString();

		gameObject.GetComponent<Canvas>().enabled = true;
	}

	/// <summary>
	/// Execute the action point simulator
	/// </summary>
	/// <param name="onBattleStart">On battle start.</param>
	public void Execute(System.Action<List<BattleCharacterData>, BattleGameData> onBattleStart)
	{
		onBattleStart_ = onBattleStart;

		IsFocus = true;

		camera_.gameObject.SetActive(true);
		eventSystem_.enabled = true;
	}

	/// <summary>
	/// Start battle
	/// </summary>
	/// <param name="partyList"></param>
	/// <param name="gameData"></param>
	public void BattleStart(List<BattleCharacterData> partyList, BattleGameData gameData)
	{
		if (onBattleStart_ != null)
		{
			camera_.gameObject.SetActive(false);
			eventSystem_.enabled = false;

			onBattleStart_(partyList, gameData);
			IsFocus = false;
		}
	}

	/// <summary>
	/// アクション実行
	/// </summary>
	public void Action()
	{
		StartCoroutine(OnAction());
	}

	/// <summary>
	/// アクション実行
	/// </summary>
	/// <returns></returns>
	private IEnumerator OnAction()
	{
		Transform cancelChild = transform.Find("Cancel");
		cancelChild.gameObject.SetActive(true);

		// int.Parse throws on empty or non-numeric input, which aborts the coroutine before the
		// Cancel button is hidden again.
		int actionId = int.Parse(actionId_.text);

		// 設定データを保存
		SaveData.actionId_ = actionId;
		// The id is saved before the action runs, so it is kept even if the action hangs or is
		// cancelled.
		var saveSync = SaveLoadUtility.SaveByLocal(SaveData);
		yield return saveSync;

		int uniqueID = 0;

		ActionPointMasterData master = GetActionPoint(actionId);
		if (master != null)
		{
			var actionPoint = new MapActionPoint(new MapAction(uniqueID, master, MapActionVariable.CreateNonApLocalVariable()), false, false);
			// Kept in a field so Cancel can tell whether an action is running.
			currentAction_ = actionPoint.PLAY_ACTION_BY_SIMULATOR();

			yield return currentAction_;
			currentAction_ = null;

			// Increment has no effect beyond this call, since uniqueID is local and starts at 0
			// every time.
			uniqueID++;
		}

		cancelChild.gameObject.SetActive(false);
	}

	/// <summary>
	/// Action data from id
	/// </summary>
	/// <param name="id"></param>
	private ActionPointMasterData GetActionPoint(int id)
	{
		if (!ActionPoints.ContainsKey(id))
		{
			return null;
		}

		return ActionPoints[id];
	}

	/// <summary>
	/// Stop the action
	/// </summary>
	public void Cancel()
	{
		if (currentAction_ != null)
		{
			// Stops every coroutine on this object, including a pending save or party scene load,
			// not only the action.
			StopAllCoroutines();

			currentAction_ = null;
			MapMessageHud.Instance.HideMessage();

			Transform actionChild = transform.Find("Action");
			Transform cancelChild = transform.Find("Cancel");

			actionChild.gameObject.SetActive(true);
			cancelChild.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// パーティの編集を開く
	/// </summary>
	/// <returns></returns>
	public void OpenPartySetting()
	{
		// Only one party editor at a time; a second open request is ignored.
		if (PartySettingEditor.IsValid)
		{
			return;
		}

		StartCoroutine(LoadPartySettingScene());
	}

	/// <summary>
	/// パーティ編集シーンを読み込む
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadPartySettingScene()
	{
		yield return StartCoroutine(PartySettingEditor.LoadScene());

		PartySettingEditor.Instance.Initialize(SaveData.partyList_);

		// パーティが決定されるまで待つ
		PartySettingEditor.Instance.OnCloseObservable()
							.FirstOrDefault()
							.Subscribe(yaorozuDataList =>
							{
								// 編集が完了したら、パーティの情報をセーブする
								SaveData.SetParty(yaorozuDataList);
								// The save is started but not awaited; the observable is
								// discarded.
								SaveLoadUtility.SaveByLocal(SaveData);
							});
	}

	/// <summary>
	/// Battle called by script
	/// </summary>
	/// <param name="gameData"></param>
	public static IEnumerator OnBattle(BattleGameData gameData)
	{
		// シミュレータが無い場合は呼ばれない
		if (!IsValid)
		{
			yield break;
		}

		var datas = BattleStartUpPartySetting.GetPartyList(Instance.PartyList);
		var partyList = new List<BattleCharacterData>(datas.ToArray());

		Instance.BattleStart(partyList, gameData);

		// Holds the map script until Execute sets IsFocus back to true after the battle.
		while (!Instance.IsFocus)
		{
			yield return new WaitWhile(() => !Instance.IsFocus);
		}
	}
}
