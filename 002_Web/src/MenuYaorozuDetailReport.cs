/// <summary>
/// Shows a character's introduction page. The constructor instantiates a cached prefab under the
/// parent and finds its images. It makes the character image play a voice on click, hooks the back
/// button to hide the page, and starts hidden. Setup fills the name, description and voice actor
/// line, the latter hidden when the string is empty. It sets the given sprites and starts an
/// asynchronous load of the SD sprite, which SetDeformImage shows on arrival. Setup is ignored
/// while the page is already showing.
/// </summary>
public class MenuYaorozuDetailReport
{
	private UnityEngine.Transform	parent_			= null;
	private UnityEngine.GameObject object_			= null;
	private YaorozuData				yaorozuData_	= null;

	private UnityEngine.UI.Image characterImg_	= null;
	private UnityEngine.UI.Image deformImg_		= null;
	private UnityEngine.UI.Image rarityImg_		= null;

	private readonly MenuYaorozuDetailVoice characterVoice_ = null;

	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Yaorozu/Introduction/YaorozuIntroduction");

	public MenuYaorozuDetailReport(UnityEngine.Transform parent, MenuYaorozuDetailVoice voice)
	{
		parent_ = parent;
		characterVoice_ = voice;

		object_ = MenuInstantiateObject.Instantiate( parent_, cacheObj_.I, "YaorozuIntroduction" );

		var rootObj = object_.transform;

		rarityImg_ = rootObj.Find("ImageRarePlate").GetComponent<UnityEngine.UI.Image>();
		characterImg_ = rootObj.Find("Chara").GetComponent<UnityEngine.UI.Image>();
		deformImg_ = rootObj.Find("SDChara").GetComponent<UnityEngine.UI.Image>();

		// The image must be a raycast target so the click component receives pointer events.
		characterImg_.raycastTarget = true;
		MenuClickComponent comp = characterImg_.gameObject.AddComponent<MenuClickComponent>();
		comp.ClickEvent = characterVoice_.CallVoice;

		ExButton btnBack = rootObj.Find("BtnBack").GetComponent<ExButton>();
		btnBack.onClick.AddListener(BackButtonCallback);

		yaorozuData_ = null;

		object_.SetActive(false);
	}	// MenuYaorozuDetailReport()

	public bool IsShowing
	{
		get
		{
			// Showing is just the page object's own active flag, which Setup sets and the back
			// button clears.
			return object_.activeSelf;
		}
	}

	public void Setup(YaorozuData data, UnityEngine.Sprite charaImg, UnityEngine.Sprite rareImg)
	{
		if (IsShowing == true)
		{
			return;
		}

		// Moved to the last sibling so the page draws above the rest of parent_.
		object_.transform.SetAsLastSibling();

		yaorozuData_ = data;
		var rootObj = object_.transform;

		//----【名前の情報】------
		MenuYaorozuDetailSet.SetNameInfo(rootObj.Find("Name"), yaorozuData_);

		//----【説明文の情報】------
		var descText = rootObj.Find("YaorozuScroll/TextPlate/Center/Text").GetComponent<TMPro.TextMeshProUGUI>();
		descText.text = yaorozuData_.masterData_.description_;

		// cv項目のみ
		var voiceCvObj		= rootObj.Find("YaorozuScroll/TextPlate/Footer/CV").gameObject;
		var voiceNameObj	= rootObj.Find("YaorozuScroll/TextPlate/Footer/TextVoiceActor").gameObject;
		var voiceName		= voiceNameObj.GetComponent<TMPro.TextMeshProUGUI>();
		voiceName.text		= yaorozuData_.masterData_.characterVoice_;

		// An empty voice actor string hides both the CV label and the name.
		bool isVisible		= yaorozuData_.masterData_.characterVoice_.Length > 0;

		voiceCvObj.SetActive(isVisible);
		voiceNameObj.SetActive(isVisible);

		//---【キャラ絵の情報】----
		characterImg_.sprite = charaImg;
		rarityImg_.sprite = rareImg;
		// The SD image stays hidden until its sprite arrives, so an earlier character's sprite is
		// not shown meanwhile.
		deformImg_.gameObject.SetActive(false);
		// Loaded by MasterId from the CharacterSD folder, and SetDeformImage receives the result.
		ResourceLoader.LoadAsync<UnityEngine.Sprite>(yaorozuData_.MasterId, SetDeformImage, ResourceLoader.DataFolder.CharacterSD);
		
		object_.SetActive(true);

	}	// Setup()

	private void BackButtonCallback()
	{
		// Hiding the object is all it takes to make IsShowing false and allow the next Setup.
		object_.SetActive(false);
	}	// BackButtonCallback()

	private void SetDeformImage(UnityEngine.Sprite img)
	{
		deformImg_.gameObject.SetActive(true);
		deformImg_.sprite = img;
	}	// SetDeformImage()
}	// MenuYaorozuDetailReport
