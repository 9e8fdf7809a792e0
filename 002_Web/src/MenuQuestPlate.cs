/*
 * One quest entry in a list. The constructor builds the plate from the PlateQuest prefab and maps
 * each difficulty to its marker object. Setup fills in the name, description, icon, clear mark,
 * remaining time, minutes, calories and the overview button, then shows the current difficulty.
 * SetQuestDifficulty needs Setup to have run first, because it uses masterData_ and lvText_. The
 * overview button opens the shared reward dialog through a coroutine, and isShowBrief_ blocks a
 * second opening until Apply is pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// クエストプレート
/// </summary>
public class MenuQuestPlate : MenuQuestStagePlateBase<QuestMasterData>
{
    //レベルテキストUI
    TextMeshProUGUI lvText_ = null;

    // クエスト詳細表示（ダイアログ）
    bool isShowBrief_ = false;

	// ダイアログ（UI制御はprefab内）
	readonly MenuQuestSelectDialog dialog_ = null;
    // クエストマスターデータ
    QuestMasterData masterData_ = null;
    // 現在の難易度設定
	MenuQuestSelect.Difficulty diffId_;
    // 難易度表示用リスト
    Dictionary<MenuQuestSelect.Difficulty, GameObject> dict_ = null;

    starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/BattleSelect/Parts/PlateQuest");

	public MenuQuestPlate(Transform parent, string name, MenuQuestSelect.Difficulty diffId, MenuQuestSelectDialog dialog)
	{
        isShowBrief_ = false;
		dialog_ = dialog;
        diffId_ = diffId;
        masterData_ = null;
        // Initialize must run before the lookups below, because they search under Root, whose
        // first child must contain DifficlutyPlate with Normal, Hard and VeryHard children.
        Initialize(parent, cacheObj_.I, name);

		// 難易度関係
		Transform t = Root.GetChild(0).Find("DifficlutyPlate");
        dict_ = new Dictionary<MenuQuestSelect.Difficulty, GameObject>();
		dict_[MenuQuestSelect.Difficulty.Normal] = t.Find("Normal").gameObject;
		dict_[MenuQuestSelect.Difficulty.Hard] = t.Find("Hard").gameObject;
		dict_[MenuQuestSelect.Difficulty.VeryHard] = t.Find("VeryHard").gameObject;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public override void Setup(QuestMasterData masterData, bool isCleared)
	{
        masterData_ = masterData;
		if (masterData_ == null) {
			// With null data, nothing on the plate is filled in.
			return;
		}

		Transform t = Root.GetChild (0);

		// クエスト名
		TextMeshProUGUI textName = t.Find("StageName").GetComponent<TextMeshProUGUI>();
		textName.text = masterData.name_;

		TextMeshProUGUI textDescription = t.Find ("Announcements").GetComponent<TextMeshProUGUI> ();
		textDescription.text = masterData.additionalDescription_;
		

		// アイコン
		SetIcon(IconRoot, masterData.iconName_);


		// 達成マーク
		GameObject isAchievement = t.Find ("AchievementIcon").gameObject;
		isAchievement.SetActive(isCleared);


		// 残り時間	
		SetTimeLeft(t.Find("RestCount"));


		// キロカロリー、所用時間(分)
		TextMeshProUGUI	minutes = t.Find ("TineCounts/Minutes").GetComponent<TextMeshProUGUI>();
		// The "00" format pads to two digits, so a guide time of 5 shows as 05.
		minutes.text = string.Format ("{0:00}", masterData.guideTime_);

		lvText_ = t.Find ("EstimatedLevel/LevelCount").GetComponent<TextMeshProUGUI>();

		TextMeshProUGUI calorieNum = t.Find ("GameObject/CaloriesCount").GetComponent<TextMeshProUGUI> ();
		double calorie = PlayerStatisticsData.CalcBurnedCaloriesByMinute (masterData.guideTime_);
		// The cast to int truncates, so 123.9 kcal shows as 123.
		calorieNum.text = ((int)calorie).ToString();

		// 概要表示
		Button brifeBtn = t.Find ("BtnQuestOverview").GetComponent<Button>();
		brifeBtn.onClick.AddListener (BriefButtonCallback);


        // 一旦難易度表示を全部非アクティブにする
        foreach (GameObject g in dict_.Values)
        {
            // Every marker is hidden first because SetQuestDifficulty only turns off the marker
            // for the previously stored difficulty, and a freshly built plate may show several.
            g.SetActive(false);
        }
		SetQuestDifficulty (diffId_);
	}

    // ※詳細ボタンのコールバック
    private void BriefButtonCallback()
    {
        // This stops a second click from starting another dialog coroutine while one is still
        // waiting; DialogCoroutine clears the flag at its end.
        if (isShowBrief_)
        {
            return;
        }
        isShowBrief_ = true;

		// 新規オブジェクト作って、ダイアログ制御用コルーチンに切り替える
		var coroutine = Root.gameObject.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc(new MenuCoroutineFunc.DelegateFunc(DialogCoroutine)));
    }

	// ダイアログ制御用コルーチン
	IEnumerator DialogCoroutine()
	{
        if (masterData_ == null) {
            yield break;
        }

		dialog_.Setup (masterData_, diffId_);
		dialog_.SetActive (true);

        // 選択完了待ち
		yield return new WaitUntil(() => dialog_.IsSelect == MenuDialogBase.Select.Apply);

		// The selection is reset so that the next opening waits again instead of passing the
		// WaitUntil at once on the old Apply.
		dialog_.ClearSelect ();
		isShowBrief_ = false;
	}

	// 残り時間を示す表示のセットアップ
	private void SetTimeLeft(Transform root)
	{
		// The remaining time is the parent event's end date. If the event does not load or its end
		// date is invalid, null is passed and the display is hidden.
		EventMasterData evMasterData = EventMasterData.Load (masterData_.parentEventId_);
		SerializableDateTime targetTime = null;
		if (evMasterData != null && evMasterData.endDate_.IsValid) {
			targetTime = evMasterData.endDate_;
		}
		SetTimeLeft (root, targetTime);
	}

	/// <summary>
	/// クエスト難易度設定
	/// </summary>
    public void SetQuestDifficulty(MenuQuestSelect.Difficulty diffId)
    {
        dict_[diffId_].SetActive(false);
        dict_[diffId].SetActive(true);
        // diffId_ is updated after the swap, so the next call knows which marker to hide.
        diffId_ = diffId;


        // レベル調整結果
        int lv = MenuQuestSelect.DifficultyReviseLevel(masterData_.difficulty_, diffId, masterData_);
		lvText_.text = lv.ToString ();
	}

	/// <summary>
	/// フリー用プレートの再設定
	/// </summary>
	public void AdditionalSetupForFreeMulti()
	{
		// Free multi plates replace the time and calories with "?" and hide the overview button.
		// Call this after Setup, which writes those same fields.
		Transform t = Root.GetChild(0);

		TextMeshProUGUI	minutes = t.Find ("TineCounts/Minutes").GetComponent<TextMeshProUGUI>();
		minutes.text = "?";

		TextMeshProUGUI calorieNum = t.Find ("GameObject/CaloriesCount").GetComponent<TextMeshProUGUI> ();
		calorieNum.text = "?";

		Button brifeBtn = t.Find ("BtnQuestOverview").GetComponent<Button>();
		brifeBtn.gameObject.SetActive (false);

	}

	/// <summary>
	/// 残り時間を示す表示をセットアップする
	/// </summary>
	/// <param name="root">info内の残り時間表示全体</param>
	/// <param name="targetTime">表示する時間</param>
	public static void SetTimeLeft(Transform root, SerializableDateTime targetTime)
	{
		if (targetTime != null) {
			root.gameObject.SetActive (true);

			TextMeshProUGUI count = root.Find ("Count").GetComponent<TextMeshProUGUI> ();
			TextMeshProUGUI unit = root.Find ("Unit").GetComponent<TextMeshProUGUI> ();

			// The span runs from the local current time to the target time.
			TimeSpan span = (targetTime.DateTime).Subtract (DateTime.Now);
			double sec = span.TotalSeconds;
			// Under an hour, minutes are rounded up: 125 s gives (125+59)/60 = 3.07, which shows
			// as 3 minutes.
			if (sec < 60 * 60) {
				double m = (sec + 59) / 60;
				count.text = ((int)m).ToString ();
				unit.text = "分";
			} else if (sec <= 60 * 60 * 24) {
				// From one hour up to 24 hours, hours are truncated: 5400 s gives 1.5, which shows
				// as 1 hour.
				double h = sec / (60 * 60);
				count.text = ((int)h).ToString ();
				unit.text = "時間";
			} else {
				// Beyond a day, the day count plus one is shown, capped at 99: 90000 s gives 1.04
				// + 1, which shows as 2 days.
				double d = sec / (60 * 60 * 24) + 1;
				if (d > 99) {
					d = 99;
				}
				count.text = ((int)d).ToString ();
				unit.text = "日";         
			}
		} else {
			root.gameObject.SetActive (false);
		}
	}
}
