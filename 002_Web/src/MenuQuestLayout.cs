/*
 * Base class for one quest-list tab. It holds the master list and reward dialog that the owning
 * scene hands in, plus prefab handles for banners and plates. It also keeps a list of quest plates
 * that subclasses register through AddPlate, so one difficulty change can be pushed to every plate
 * at once. LoadNextScene puts the chosen quest parameters on the menu manager and then switches to
 * the preparation scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class MenuQuestLayout : MenuQuestStageLayoutBase
{
	private MenuQuestMasterList masterList_ = null;
	private MenuQuestSelectDialog rewardDialog_ = null;

    private starling.CachedGameObject banner_ = new starling.CachedGameObject("UI/BattleSelect/Parts/PlateQuestEventBanner");
    private starling.CachedGameObject plate_ = new starling.CachedGameObject("UI/BattleSelect/Parts/PlateQuest");

	protected MenuQuestMasterList	MasterList	{ get { return masterList_; } }
	protected MenuQuestSelectDialog	RewardDialog{ get { return rewardDialog_; } }
	protected GameObject			Banner { get { return banner_.I; } }
	protected GameObject			Plate { get { return plate_.I; } }

	bool isShowOverview_ = false;
	public bool			IsShowOverview{ get { return isShowOverview_; } }

	private List<MenuQuestPlate> plates_ = null;

    /// <summary>
    /// プレートを追加する
    /// </summary>
	/// <param name="plate">プレート情報</param>
    /// <returns>プレート数</returns>
    public int AddPlate(MenuQuestPlate plate)
    {
        // The plate list is created on the first add.
        if (plates_ == null)
        {
            // The list is created on demand, so it stays null until a subclass adds its first
            // plate.
            plates_ = new List<MenuQuestPlate>();
        }
        plates_.Add(plate);

        // The count is taken after adding, so the first plate returns 1.
        return plates_.Count;
    }

    /// <summary>
    /// 全プレートの難易度を設定する
    /// </summary>
	/// <param name="diffId">難易度</param>
    public void SetPlateDifficulty(MenuQuestSelect.Difficulty diffId)
    {
		// With no plates registered yet, a difficulty change is simply dropped.
		if (plates_ == null)
		{
			return;
		}
		plates_.ForEach((MenuQuestPlate plate) =>
		{
			plate.SetQuestDifficulty(diffId);
        });
    }

	// Preparationシーンへ移行
	public void	LoadNextScene(MenuSallyParam.QuestSelect param)
	{
		// The parameter is stored before LoadPreparationScene is called, so it is already in place
		// when the scene switch begins.
		SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;
		LoadPreparationScene();
	}

	/// <summary>
	/// クエスト情報を設定する
	/// </summary>
	/// <param name="masterList">Master list.</param>
	public void	SetQuestMasterList(MenuQuestMasterList masterList)
	{
		masterList_ = masterList;
	}

	/// <summary>
	/// ダイアログを設定する
	/// </summary>
	/// <param name="rewardDialog">Reward dialog.</param>
	public void SetRewardDialog(MenuQuestSelectDialog rewardDialog)
	{
		rewardDialog_ = rewardDialog;
	}
}
