/*
 * Lays out the Story quests from MasterList as a vertical list of quest plates, skipping any whose
 * parent event has already ended. Each plate's button loads the next scene with a QuestSelect that
 * carries that quest's master data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト選択画面のストーリー部分レイアウト制御クラス
/// </summary>
public class MenuSingleQuestStoryLayout : MenuQuestLayout
{
	/// <summary>
	/// クエストプレートのレイアウトグループ
	/// </summary>
	private VerticalLayoutGroup verticalLayout_ = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuSingleQuestStoryLayout()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		//対象すべてのマスタデータを取得する
		var masterDataList = new List<QuestMasterData>();
		var masterQuests = from masterData in MasterList.QuestData
						 where masterData.type_ == QuestType.Story
						 select masterData;
		masterDataList.AddRange(masterQuests);

		var rootRectTransform = Plate.transform as RectTransform;
		var transform = RootObject.transform;
		verticalLayout_ = transform.Find("scroll/Viewport/QuestList").GetComponent<VerticalLayoutGroup>();
		var layoutRectTransform = verticalLayout_.transform as RectTransform;
		// The content height assumes one plate height per story quest, counted before ended events
		// are skipped; for example, 5 quests with a 120-high plate give 600.
		layoutRectTransform.sizeDelta = new Vector2(0.0f, rootRectTransform.rect.height * masterDataList.Count);

		var menuLocalDataUtity = Singleton<MenuLocalDataUtility>.Instance;

		int plateIndex = 0;
		foreach (var masterData in masterDataList)
		{
			//クエストに紐づくイベントがすでに終了していたら表示しない
			var event1 = EventMasterData.Load(masterData.parentEventId_);
			if (event1 != null)
			{
				// The event counts as ended when its end date is earlier than the local clock's
				// current time.
				bool checkEventEndDate = event1.endDate_.DateTime.CompareTo(DateTime.Now) < 0;
				if (checkEventEndDate)
				{
					continue;
				}
			}

			var menuQuestPlate = new MenuQuestPlate(verticalLayout_.transform, "plate" + plateIndex, MenuQuestSelect.Difficulty.Normal, RewardDialog);
			// The value AddPlate returns becomes the index used to name the next plate.
			plateIndex = AddPlate(menuQuestPlate);
			menuQuestPlate.Setup(masterData, menuLocalDataUtity.IsClearedQuestId(masterData.id_));
			SetButtonEvent(menuQuestPlate.Root.GetChild(0), masterData);
		}
	}

	/// <summary>
	/// ボタンに押下時のイベントを登録
	/// </summary>
	private void SetButtonEvent(Transform root, QuestMasterData masterData)
	{
		// One parameter object is created per plate when it is set up and reused on every tap of
		// that plate.
		var param = new MenuSallyParam.QuestSelect();
		param.MasterData = masterData;

		var button = root.GetComponent<Button>();
		button.onClick.AddListener(
			() =>
			 {
				 LoadNextScene(param);
			 }
		);
	}
}
