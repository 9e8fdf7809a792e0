/*
 * Single-quest selection scene with story and event tabs. ProcAwake shows the tutorial on the
 * first visit and creates the story and event scroll roots. It takes the master list from any
 * DeliverParam and looks for a quest of the delivered event. It then attaches a layout component
 * to the StoryBtn and EventBtn toggles, picks the starting tab and sets the difficulty button.
 * ProcStart activates the layout of the toggle that is on, and SetCurrentToggle handles later tab
 * switches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// シングルクエスト選択シーン
/// </summary>
public class MenuSingleQuestSelect : MenuQuestSelect
{
	// トグルボタン親
	GameObject toggleRoot_ = null;
	// トグルボタン
	Toggle[] toggles_ = null;


    starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/BattleSelect/Parts/QuestStoryEventScroll");

	protected override void ProcAwake() {

		// 初回のみチュートリアル表示
		MenuTutorialImage.Type type = MenuTutorialImage.Type.SingleQuest;
		if (!Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial (type)) {
			MenuTutorialImage tutorial = MenuTutorialImage.GetTutorialImage (gameObject);
			tutorial.Show (type);
		}

		Transform t = transform.Find("PosQuestStoryEventScroll");

        var go = MenuInstantiateObject.Instantiate(t, cacheObj_.I, "QuestStoryScroll");
        var ge = MenuInstantiateObject.Instantiate(t, cacheObj_.I, "QuestEventScroll");

        // トグルボタン
        toggleRoot_ = transform.Find("ToggleBtn").gameObject;

        QuestMasterData qmd = null;
		// This value is used only when there is no MenuManager; otherwise it is replaced by the
		// settings value.
		int CflashStageId = 19;

		
		// シーン間引き渡しパラメータ取得
		if (SingletonBehaviour<MenuManager>.Instance != null)
		{
			DeliverParam param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
			if (param != null)
			{
				MasterList = param.MasterList;
				if (param.EventMasterData != null)
				{
					// Find returns the first quest that belongs to the delivered event, or null if
					// none matches.
					qmd = MasterList.QuestData.Find (CheckEventId);
				}
			}
			CflashStageId = SingletonBehaviour<MenuManager>.Instance.SettingData.Chapter1FinalQuestId;
		}

		int eventToggleNum = -1;
		int selectToggleNum = 0;

		// トグルボタン
		toggles_ = toggleRoot_.GetComponentsInChildren<Toggle>();
		for (int i = 0; i < toggles_.Length; ++i) {
			// The index is copied so that each listener captures its own value rather than the
			// shared loop variable.
			int index = i;
			Toggle tcb = toggles_ [index];

			if (tcb.name == "EventBtn") {

				eventToggleNum = i;

				MenuSingleQuestEventLayout sel = tcb.gameObject.AddComponent<MenuSingleQuestEventLayout>();
				// When no delivered quest was found, -1 is passed as the event id to open.
				sel.SetSelectEventId (qmd != null ? qmd.parentEventId_ : -1);
				sel.SetQuestMasterList (MasterList);
				sel.SetRootObject(ge);
				sel.SetRewardDialog(RewardDialog);


			} else if (tcb.name == "StoryBtn") {

				selectToggleNum = i;

				MenuSingleQuestStoryLayout sel = tcb.gameObject.AddComponent<MenuSingleQuestStoryLayout>();
				sel.SetQuestMasterList (MasterList);
				sel.SetRootObject (go);
				sel.SetRewardDialog(RewardDialog);


			}

			tcb.onValueChanged.AddListener ((bool value) => {
				SetCurrentToggle (index, value);
            });
        }

		// 直接イベントクエスト画面へ飛ばす
		if (qmd != null || Singleton<MenuLocalDataUtility>.Instance.IsClearedQuestId (CflashStageId)) {
			selectToggleNum = eventToggleNum;
		} 

        // 初期タブ
        toggles_ [selectToggleNum].isOn = true;


        // The difficulty button appears only on the event tab, and only for a player whose rank is
        // above the hard-mode rank.
        bool diffSw = (selectToggleNum == eventToggleNum) && MenuQuestSelect.IsOverCasualRank(LoadUserData.Player.Rank);
        DifficultyButton.gameObject.SetActive (diffSw);
		SetQuestDifficulty(Singleton<LocalSaveData.Body>.Instance.questDifficulty_);

		// 戻るシーンセット
		MenuManager.RegisterBackButtonAction (BackButtonCallback);
	}

	protected override void ProcStart ()
	{
		// シーンを記録
		Telemetry.SceneRecord.Send (Telemetry.SceneRecord.Type.MenuNormalQuestSelect);

		// 大本のトグル
		foreach (Toggle tcb in toggles_) {

			// Toggles without an attached layout are skipped.
			MenuQuestLayout tql = tcb.GetComponent<MenuQuestLayout>();
			if (tql == null) {
				continue;
			}

			tql.SetActive (tcb.isOn);
		}
	}

	// トグル切り替え
	private void SetCurrentToggle(int index, bool isTrue)
	{
		Toggle tcb = toggles_ [index];
		MenuQuestLayout tql = tcb.GetComponent<MenuQuestLayout>();
		if (tql == null) {
			return;
		}

        // イベントクエストの場合は難易度変更ボタンを表示する
		bool diffSw = (tql is MenuSingleQuestEventLayout) && MenuQuestSelect.IsOverCasualRank(LoadUserData.Player.Rank);
        DifficultyButton.gameObject.SetActive (diffSw);

		tql.SetActive (isTrue);

		// 戻るボタン
		MenuManager.RegisterBackButtonAction (BackButtonCallback);

		// タブ移動時に報酬ダイアログを閉じる
		RewardDialog.SetActive (false);
	}

	/// <summary>
	/// マスターデータのイベントIDの確認 「イベントクエスト」かつ、「指定イベント」のクエストのみ「true」を戻す
	/// </summary>
	bool CheckEventId(QuestMasterData masterData)
	{
		// This is called only from ProcAwake, after a DeliverParam with a non-null EventMasterData
		// was found.
		MenuQuestSelect.DeliverParam param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuQuestSelect.DeliverParam;

		// イベントクエスト以外
		if(masterData.type_ != QuestType.Event)
		{
			return false;
		}

		// 表示イベント以外
		return masterData.parentEventId_ == param.EventMasterData.id_;
	}
}
