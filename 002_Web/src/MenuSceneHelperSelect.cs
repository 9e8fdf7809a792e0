/*
 * Runs the helper-selection step of battle preparation by polling the MenuHelperSelect result
 * every frame. Select hides the list, shows the linked MenuMakeSally and hands it the chosen
 * helper. Back leaves for a quest select screen or Home. Initialize sets the sortie link to null,
 * so SetMenuMakeSally must be called after it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuSceneHelperSelect : MenuPreparationBase
{
	MenuHelperSelect select_;
	MenuMakeSally sally_;
	public MenuHelperSelect HelperSelect { get { return select_; } }

	void Update()
	{
		switch (select_.ResultId)
		{
			case MenuHelperSelect.Result.Select:
				// セレクト非表示
				select_.SetActive(false);
				// サリー表示
				sally_.SetActive(true);
				// サリーにヘルパーを渡す
				sally_.SetHelperData(select_.SelectData);

				// Both result ids are cleared so that a handled result is not acted on again in
				// the next Update.
				select_.ClearResultId();
				sally_.ClearResultId();
				break;

			case MenuHelperSelect.Result.Back:
				// (SINGLE) （クエスト選択から来た場合）
				object deliveryObj = SingletonBehaviour<MenuManager>.Instance.DeliverObject;

				// A delivered MenuSallyParam.QuestSelect returns to single quest select and a
				// MultiQuestSelect to multi quest select. Any other delivered object, null
				// included, goes to Home.
				if (deliveryObj is MenuSallyParam.QuestSelect)
				{
					MenuManager.LoadStart(MenuManager.Scene.SingleQuestSelect);
				}
				else if (deliveryObj is MenuSallyParam.MultiQuestSelect)
				{
					MenuManager.LoadStart(MenuManager.Scene.MultiQuestSelect);
				}
				else
				{
					MenuManager.LoadStart(MenuManager.Scene.Home);
				}

				select_.ClearResultId();
				sally_.ClearResultId();
				break;
		}
	}

	public void Initialize()
	{
		select_ = new MenuHelperSelect(this.transform);
		sally_ = null;
	}

	public void SetMenuMakeSally(MenuMakeSally sally)
	{
		sally_ = sally;
	}

	public void SetActive()
	{
		select_.SetActive(true);
	}

	public override IEnumerator FadeIn()
	{
		yield return select_.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		yield return select_.FadeOut();
	}
}
