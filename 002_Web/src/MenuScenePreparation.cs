/*
 * Builds the battle preparation scene from two child screens, helper selection and battle-before,
 * each on its own child object under PreparationRoot. After both are initialized, the constructor
 * links them so each can hand control to the other. It then picks the starting screen from the
 * previous menu scene. Fade-in follows whichever screen started.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuScenePreparation : MenuSceneBase
{
	MenuSceneHelperSelect helper_;
	MenuSceneBattleBefore before_;
	MenuPreparationBase prepBase_;

	public MenuScenePreparation(Transform parent)
	{
		Create(parent, "PreparationRoot");

		GameObject obj;

		// MenuHelperSelect
		obj = CreateObject("BattleHelpRoot");
		helper_ = obj.AddComponent<MenuSceneHelperSelect>();
		helper_.Initialize();

		// MenuMakeSally
		obj = CreateObject("BattleBeforeRoot");
		before_ = obj.AddComponent<MenuSceneBattleBefore>();
		before_.Initialize();

		// This must come after both Initialize calls. MakeSally and HelperSelect are only created
		// inside them and would still be null before.
		helper_.SetMenuMakeSally(before_.MakeSally);
		before_.SetMenuHelperSelect(helper_.HelperSelect);


		//! (SINGLE) Call this function in the child's Awake() after this function is called!
		MenuManager.RegisterBackButtonAction(null);

		// prepBase_ records the chosen starting screen so that FadeIn fades that one in.
		if(SingletonBehaviour<MenuManager>.Instance.PrevScene == MenuManager.Scene.Yaorozu)
		{	// 屋号画面から遷移された場合、バトル前シーン開始
			prepBase_ = before_;
			before_.SetActive();
		}
		else
		{	// その他（主にクエスト選択）から遷移された場合、ヘルパー選択シーン開始
			prepBase_ = helper_;
			helper_.SetActive();
		}
	}

	public override IEnumerator FadeIn()
	{
		yield return prepBase_.FadeIn();
	}

	/// <summary>
	/// Fade-out always goes through the battle-before screen.
	/// </summary>
	public override IEnumerator FadeOut()
	{
		yield return before_.FadeOut();
	}

	/// <summary>
	/// Makes an empty child of Root with a RectTransform at local origin and unit scale. UI placed
	/// under it is then laid out relative to the preparation root.
	/// </summary>
	GameObject CreateObject(string name)
	{
		var obj = new GameObject(name);
		var rectTransform = obj.AddComponent<RectTransform>();
		rectTransform.SetParent(Root);
		rectTransform.localPosition = new Vector3(0, 0, 0);
		rectTransform.localScale = new Vector3(1, 1, 1);
		return obj;
	}
}
