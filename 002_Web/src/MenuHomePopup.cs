/*
 * Shows a home-screen hint for the next early tutorial step and hides it otherwise. The
 * constructor runs Setup, and Setup can be called again to refresh the hint.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuHomePopup
{
	//-------------------------------------------------------------
	// Use this for initialization
	public MenuHomePopup(Transform root)
	{
		animator_ = new MenuInOutAnimator(root.GetComponent<Animator>());
		text_ = root.Find("Text").GetComponent<TextMeshProUGUI>();
		Setup();
	}

	public void Setup()
	{
		// Until the tutorial restore point is complete, the popup is left as it is, neither shown
		// nor hidden.
		if(Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
		{
			return;
		}

		switch(LoadUserData.User.PlayerDoneCondition)
		{
		case MenuProperty.PlayerDone.TutorialGacha:
			text_.text = MixedTextMasterData.GetValue("TutorialPrologueMessage");
			animator_.In();
			break;
		case MenuProperty.PlayerDone.Prologue:
			text_.text = MixedTextMasterData.GetValue("TutorialChapter1Message");
			animator_.In();
			break;
		default:
			// Any other progress state hides the popup.
			animator_.Out();
			break;
		}

	}

	//-------------------------------------------------------------
	private MenuInOutAnimator animator_;
	private TextMeshProUGUI text_;

}
