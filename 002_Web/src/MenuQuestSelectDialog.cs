/*
 * Quest details dialog. The constructor builds it from the SelectQuestDialog prefab and hooks
 * Apply to Close. Setup writes the title and brief, then lists rewards from either the repeat or
 * the first-time reward table. It chooses the table by clear state and by an index picked from the
 * difficulty. SetupReward creates one drop-item control per reward row. Close destroys those
 * controls and hides the dialog, so rewards from one opening do not pile up on the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// クエスト詳細ダイアログ
/// </summary>
public class MenuQuestSelectDialog : MenuDialogBase {

    // 報酬アイテムUI
    List< MenuResultTreasureControl > treasure_;

    starling.CachedGameObject cacheDialog_ = new starling.CachedGameObject("UI/BattleSelect/SelectQuestDialog");
    starling.CachedGameObject cacheDropItem_ = new starling.CachedGameObject("UI/Result/Parts/DropItem");

    public MenuQuestSelectDialog( Transform parent ) : base( parent )
    {
        Initialize(cacheDialog_.I);

        RootObject.name = "SelectQuestDialog";

        treasure_ = new List<MenuResultTreasureControl>();

        ApplyEvent.AddListener(Close);
    }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="masterData">クエストマスターデータ</param>
	/// <param name="diffId">クエスト難易度</param>
	public void Setup(QuestMasterData masterData, MenuQuestSelect.Difficulty diffId)
	{
		if (masterData == null) {
			return;
		}

		Transform t = RootObject.transform;
		// Moving the dialog to the last sibling draws it above the other children of its parent.
		t.SetAsLastSibling();

		// クエスト名
		TextMeshProUGUI title = t.Find("Dialog/HeaderSpace/TitleName/TextTitle").GetComponent<TextMeshProUGUI>();
		title.text = masterData.name_;

		// クエスト概要
		TextMeshProUGUI description = t.Find("ContentSpace/MissionText").GetComponent<TextMeshProUGUI>();
		description.text = masterData.brief_;

        // 達成報酬
        int reId = 0;
        // Only Event quests vary by difficulty: Normal uses index 0, Hard uses 1 and VeryHard uses
        // 2. Every other quest type uses index 0.
        if (masterData.type_ == QuestType.Event)
        {
            switch (diffId)
            {
                case MenuQuestSelect.Difficulty.VeryHard:
                    reId = 2;
                    break;
                case MenuQuestSelect.Difficulty.Hard:
                    reId = 1;
                    break;
                default:
                    break;
            }
        }

		Transform rewardTr = t.Find("ContentSpace/ClearRemuneration");
		TextMeshProUGUI rewardTitle = rewardTr.Find("TitleText").GetComponent<TextMeshProUGUI>();

		// Cleared quests show the repeat reward table; uncleared quests show the first-time reward
		// table at the same index.
		bool isCleared = Singleton<MenuLocalDataUtility>.Instance.IsClearedQuestId (masterData.id_);
		if (isCleared) {
			rewardTitle.text = MixedTextMasterData.GetValue ("MenuQuestClearReward");
			SetupReward (rewardTr, masterData.rewardTableId_[reId]);
		} else {
			rewardTitle.text = MixedTextMasterData.GetValue ("MenuQuestClearRewardFirstTime");
			SetupReward (rewardTr, masterData.firstRewardTableId_[reId]);
		}
	}

    /// <summary>
    /// 報酬をセットアップする
    /// </summary>
    /// <param name="root">ドロップUIの親UI</param>
    /// <param name="rewardTableId">報酬テーブルID</param>
    private void SetupReward(Transform root, string rewardTableId)
    {
        List<RewardTableMasterData> rwList = RewardTableMasterData.Load(rewardTableId);

        // 取得する報酬がない
        if (rwList.IsNullOrEmpty())
        {
            return;
        }

        foreach (RewardTableMasterData rw in rwList)
        {
            // Only the type, id and count come from the table row; the other fields are given 0 or
            // null.
            DropItemData data = new DropItemData(rw.itemType_, rw.itemId_, rw.itemNum_, 0, 0, null);

            // Names are taken from the count before adding, giving Treasure0, Treasure1 and so on.
            // They stay unique per opening because Close clears the list.
            var t = new MenuResultTreasureControl(root, cacheDropItem_.I, "Treasure" + treasure_.Count.ToString(), data);
            t.SetAfter(); // アフターでOK
            treasure_.Add(t);
        }
    }

    /// <summary>
    /// ダイアログをクローズする
    /// </summary>
    void Close()
    {
        foreach (MenuResultTreasureControl t in treasure_)
        {
            t.DestroyObject();
        }
        treasure_.Clear();

        SetActive(false);
    }
}
