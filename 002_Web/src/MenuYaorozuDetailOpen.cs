/// <summary>
/// Toggles a foldable panel with Animator triggers. The starting open state comes from whether
/// layer 0 is currently in the "Open" state. The button flips between Open and Close unless
/// SetOpenEnable(false) was called, and Tutorial mode makes it non-interactable. Open and Close
/// skip repeated calls and reset the opposite trigger, so only the latest request stays queued.
/// </summary>
public class MenuYaorozuDetailOpen
{
	private bool					isEnable_	= true;
	private bool					isOpen_		= false;

	private UnityEngine.Transform	root_		= null;
	private UnityEngine.Animator	animator_	= null;
	private ExButton				openBtn_	= null;

	public MenuYaorozuDetailOpen( UnityEngine.Transform root )
	{
		root_ = root;
		animator_ = root.GetComponent<UnityEngine.Animator>();
		// Read once at construction; later state changes made directly on the animator are not
		// reflected in isOpen_.
		isOpen_ = animator_.GetCurrentAnimatorStateInfo(0).IsName("Open");

		isEnable_ = true;

		openBtn_ = root_.Find( "Plate/Base/BtnOpen" ).GetComponent<ExButton>();
		openBtn_.onClick.AddListener(OpenButtonCallback);
	}

	public UnityEngine.Animator Animator
	{
		get
		{
			return animator_;
		}
	}

	public ExButton OpenButton
	{
		get
		{
			return openBtn_;
		}
	}	// OpenButton

	public bool IsOpen
	{
		get
		{
			return isOpen_;
		}
	}

	public void Open()
	{
		if( isOpen_ == true )
		{
			return;
		}

		isOpen_ = true;
		animator_.ResetTrigger("Close");
		animator_.SetTrigger("Open");
	}

	public void Close()
	{
		if( isOpen_ == false )
		{
			return;
		}

		isOpen_ = false;
		animator_.ResetTrigger("Open");
		animator_.SetTrigger("Close");
	}

	private void OpenButtonCallback()
	{
		if (isEnable_ == false)
		{
			return;
		}

		if( isOpen_ == true )
		{
			Close();
		}
		else
		{
			Open();
		}
	}	// OpenButtonCallback()

	//--------------------------------------------チュートリアル向け--------------------------------------------
	public void SetMode(MenuYaorozuDetail.Mode modeId)
	{
		switch (modeId)
		{
		case MenuYaorozuDetail.Mode.Tutorial:
			openBtn_.interactable = false;
			break;
		default:
			openBtn_.interactable = true;
			break;
		}
	}	// SetMode()

	public void SetOpenEnable(bool isEnable)
	{
		isEnable_ = isEnable;
	}	// SetOpenEnable() 
}	// MenuYaorozuDetailOpen
