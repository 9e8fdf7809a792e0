/*
 * Runs the sortie-making step of battle preparation: Initialize finds the "Main Camera" object and
 * builds the MenuMakeSally with it, and Update then polls that menu every frame. When it reports
 * ToBack, this screen hides itself, shows the linked helper select and clears both result ids.
 * Fades go to the MenuMakeSally.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuSceneBattleBefore : MenuPreparationBase
{
    MenuMakeSally sally_;
	MenuHelperSelect select_;

	[SerializeField]
	public Camera camera_;
	public MenuMakeSally MakeSally { get { return sally_; } }

	void Update()
	{
		sally_.Update();

		if (sally_.ResultId == MenuMakeSally.Result.ToBack)
		{
			sally_.SetActive(false);
			select_.SetActive(true);
			// Both ids are cleared so that the next Update does not act on the same result again.
			sally_.ClearResultId();
			select_.ClearResultId();
		}
	}

	public void Initialize()
	{
		var camObj = GameObject.Find("Main Camera");
		camera_ = camObj.GetComponent<Camera>();
		sally_ = new MenuMakeSally(this.transform, camera_);
	}

	public void SetMenuHelperSelect(MenuHelperSelect select)
	{
		select_ = select;
	}

	public void SetActive()
	{
		sally_.SetActive(true);
	}

	public override IEnumerator FadeIn()
	{
		yield return sally_.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		yield return sally_.FadeOut();
	}
}
