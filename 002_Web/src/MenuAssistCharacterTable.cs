/// <summary>
/// Runs the assist-character list panel. Initialize builds the button controller first, because its
/// ListBoxAttached object is the layout template handed to the control, and then gives the
/// control's Root back to the button controller. It then starts the control's asynchronous setup.
/// SetActive shows the milestone and plays the in animation, or hides the milestone and plays the
/// out animation. SetEnableScrollRect switches scroll input on or off.
/// </summary>
public class MenuAssistCharacterTable
{
	private MenuAssistCharacterTableControl	control_ = null;

	private MenuSelectTableBtnCtrl			btnCtrl_ = null;

	public MenuAssistCharacterTableControl Control
	{
		get
		{
			return control_;
		}
	}	// Control

	public MenuInOutAnimator Animator
	{
		get
		{
			return Control.Animator;
		}
	}	// Animator

	public MenuSelectTableBtnCtrl BtnCtrl
	{
		get
		{
			return btnCtrl_;
		}
	}	// BtnCtrl 

	public MenuMilestone Milestone
	{
		get
		{
			return control_.Milestone;
		}
	}	// Milestone

	public TMPro.TextMeshProUGUI Title
	{
		get
		{
			return control_.MilestoneTitle;
		}
	}	// Title


	public MenuAssistCharacterTable() { }



	public void Initialize(UnityEngine.Transform root, UnityEngine.Events.UnityAction<MenuDataAttachObject<MenuAssistCharacterData>> clickAction, UnityEngine.Events.UnityAction<MenuDataAttachObject<MenuAssistCharacterData>> pressAction)
	{
		// Control初期化
		btnCtrl_ = new MenuSelectTableBtnCtrl();
		// btnCtrl_ must already exist here, because its ListBoxAttached is the template cloned by
		// the control. btnCtrl_.Initialize needs control_.Root, so it can only run after this
		// line.
		control_ = new MenuAssistCharacterTableControl(root, btnCtrl_.ListBoxAttached, clickAction, pressAction);
		btnCtrl_.Initialize(control_.Root);
		Control.StartSetup();
	}	// Initialize()

	public void SetActive(bool isActive)
	{
		// Before Initialize, SetActive does nothing. SetEnableScrollRect and the other properties
		// have no such guard, so they need Initialize to have run first.
		if (Control == null)
		{
			return;
		}

		if (isActive)
		{
			control_.Milestone.SetActive(isActive);

			Animator.In();
		}
		else
		{
			control_.Milestone.SetActive(isActive);
			Animator.Out();
		}
	}	// SetActive()
	
	public void SetEnableScrollRect(bool isEnable)
	{
		UnityEngine.UI.ScrollRect scrollRect = control_.GetScrollRect();
		if (scrollRect == null)
		{
			return;
		}
		scrollRect.enabled = isEnable;
	}	// SetEnableScroll()
}	// MenuAssistCharacterTable
