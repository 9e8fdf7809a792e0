/*
 * Builds the multiplayer quest screen. MenuMultiQuestSelect instantiates the scroll prefab, adds
 * MenuMultiQuestLayout to itself and sets it up before the layout's Start runs. Start lists each
 * multi quest whose event has not ended as a plate, and adds a free-map plate shown first. Each
 * plate's button delivers a host MultiQuestSelect through MenuManager.DeliverObject, and a room
 * found by the search is delivered the same way as a guest. The plates come from
 * MenuQuestStagePlateBase, which instantiates the plate and its icon and picks the icon sprite by
 * name prefix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using starling;

/// <summary>
/// Base for list plates, where T is the master-data type passed to Setup.
/// </summary>
public abstract class MenuQuestStagePlateBase<T>
{
	public Transform Root {
		get { return this.root_; }
	}
	public Transform IconRoot {
		get { return this.iconObj_.GetObject ().transform; }
	}

	private Transform					root_ = null;
	private MenuInstantiateObject		iconObj_ = null;

	private CachedGameObject			cacheObj_ = new CachedGameObject ( "UI/_Common/Icon/BattleSelectIcon" );


	public abstract void Setup ( T masterData, bool isCleared );

	/// <summary>
	/// Must run before Root or IconRoot is used. The first child of the plate must contain a
	/// RectTransform named PosCharaIcon, and the icon is instantiated at that transform's size.
	/// </summary>
	protected void Initialize ( Transform parent, GameObject origin, string name )
	{
		var		plateObj = MenuInstantiateObject.Instantiate ( parent, origin, name );
		this.root_ = plateObj.transform;

		var		iconRoot = Root.GetChild ( 0 ).Find ( "PosCharaIcon" ) as RectTransform;
		this.iconObj_ = new MenuInstantiateObject ( iconRoot, this.cacheObj_.I, "BattleSelectIcon", iconRoot.sizeDelta );
	}

	/// <summary>
	/// Both icon images are hidden first, and then at most one is shown, since none of the four
	/// prefixes starts another. ChaIcon names use the large image and load from a folder named
	/// after the rest of the name, so "ChaIconAb" loads "Character/Ab/Textures/ChaIconAb". Element,
	/// item and material names use the medium image. A name with none of these prefixes leaves both
	/// images hidden.
	/// </summary>
	protected static void SetIcon ( Transform root, string iconName )
	{
		var		iconL = root.Find ( "IconMask/IconL" ).gameObject;
		var		iconM = root.Find ( "IconMask/IconM" ).gameObject;
		iconL.SetActive ( false );
		iconM.SetActive ( false );

		if ( iconName.StartsWith ( "ChaIcon" ) ) {
			string		folderName = iconName.Replace ( "ChaIcon", string.Empty );
			iconL.SetActive ( true );
			var		imageComp = iconL.GetComponent<Image> ();
			imageComp.sprite = ResourceLoader.Load<Sprite> ( "Character/" + folderName + "/Textures/" + iconName, ResourceLoader.DataFolder.Root );
		}

		if ( iconName.StartsWith ( "IconElement" ) ) {
			iconM.SetActive ( true );
			var		imageComp = iconM.GetComponent<Image> ();
			imageComp.sprite = ResourceLoader.Load<Sprite> ( "UI/_Common/Textures/Icon/Element/" + iconName, ResourceLoader.DataFolder.Root );
		}

		if ( iconName.StartsWith ( "IconItem" ) ) {
			iconM.SetActive ( true );
			var		imageComp = iconM.GetComponent<Image> ();
			imageComp.sprite = ResourceLoader.Load<Sprite> ( "UI/_Common/Textures/Icon/Item/" + iconName, ResourceLoader.DataFolder.Root );
		}

		if ( iconName.StartsWith ( "IconMaterial" ) ) {
			iconM.SetActive ( true );
			var		imageComp = iconM.GetComponent<Image> ();
			imageComp.sprite = ResourceLoader.Load<Sprite> ( "UI/_Common/Textures/Icon/Material/" + iconName, ResourceLoader.DataFolder.Root );
		}
	}
} // class MenuQuestStagePlateBase


public class MenuMultiQuestLayout : MenuQuestLayout
{
	private VerticalLayoutGroup		verticalLayout_ = null;
	private GameObject				guest_ = null;
	private MenuMultiPlaySearch		search_ = null;

	/// <summary>
	/// Must be registered before Start runs, because Start passes it to the search panel.
	/// </summary>
	private System.Action			backAction_ = null;


	private void Start ()
	{
		// 対戦ミッション一覧
		var		missionList = new List<QuestMasterData> ();
		var		missionEnumerable = MasterList.QuestData.Where ( masterData => QuestMasterData.IsMultiQuest ( masterData.type_ ) );
		missionList.AddRange ( missionEnumerable );

		var		plateRect = Plate.transform as RectTransform;
		var		rootTransform = this.RootObject.transform;
		this.verticalLayout_ = rootTransform.Find ( "Scroll/QuestStoryEventScroll/scroll/Viewport/QuestList" ).GetComponent<VerticalLayoutGroup> ();
		var		layoutRect = this.verticalLayout_.transform as RectTransform;
		// The content height is sized for every multi quest, including ones skipped below because
		// their event has ended, and for the free-map plate.
		layoutRect.sizeDelta = new Vector2 ( 0.0f, plateRect.rect.height * ( missionList.Count + 1 ) );

		this.search_ = new MenuMultiPlaySearch ( rootTransform );
		this.search_.RegisterSuccessCallback ( SearchCallback );
		this.search_.RegisterBackAction ( this.backAction_ );

		// guest_ must already be set by SetupGuestLayout when Start runs.
		var		btnMulti = this.guest_.transform.Find ( "BtnMulti" ).GetComponent<Button> ();
		btnMulti.onClick.AddListener (	() => {
											// 検索画面
											this.search_.SetActive ( true );
										} );

		var		utility = Singleton<MenuLocalDataUtility>.Instance;

		// After each plate, index takes the value AddPlate returns, and that value names the next
		// plate, including the free-map plate.
		int		index = 0;
		foreach ( var masterData in missionList ) {

			// 開催期間が終了してたら表示しない
			var		eventData = EventMasterData.Load ( masterData.parentEventId_ );
			if ( eventData != null ) {
				// A quest is skipped once its event end date is before the local current time;
				// quests with no event data are always listed.
				bool		isEnd = ( eventData.endDate_.DateTime.CompareTo ( System.DateTime.Now ) < 0 );
				if ( isEnd ) {
					continue;
				}
			}

			var		plate = new MenuQuestPlate ( this.verticalLayout_.transform, "plate" + index, MenuQuestSelect.Difficulty.Normal, RewardDialog );

			index = AddPlate ( plate );
			plate.Setup ( masterData, utility.IsClearedQuestId ( masterData.id_ ) );

			SetButtonEvent ( plate.Root.GetChild ( 0 ), masterData );
		}

		// フリーマップボタン
		var		freeMapPlate = new MenuMultiFreeMapPlate ( this.verticalLayout_.transform, "plate" + index );
		// Although it is created last, the free-map plate is moved to the top of the vertical
		// layout.
		freeMapPlate.Root.SetAsFirstSibling ();
		// A null master data is required here, because MenuMultiFreeMapPlate fills itself only for
		// null; passing false keeps its achievement mark hidden.
		freeMapPlate.Setup ( null, false );

		SetButtonEvent ( freeMapPlate.Root.GetChild ( 0 ), null );
	}

	public override void SetActive ( bool isActive )
	{
		base.SetActive ( isActive );

		// ゲストレイアウト
		if ( this.guest_ != null ) {
			this.guest_.SetActive ( isActive );
		}

		// The search panel is closed only when the layout hides; showing the layout does not open
		// it.
		if ( ( !isActive ) && ( this.search_ != null ) ) {
			this.search_.SetActive ( false );
		}
	}

	/// <summary>
	/// A null masterData marks the free-map plate. The parameter is built once, when the button is
	/// set up, and captured by the listener, so every click delivers the same object. The free-map
	/// version carries MasterList so the free-map screen can filter Free quests from it.
	/// </summary>
	private void SetButtonEvent ( Transform root, QuestMasterData masterData )
	{
		MenuSallyParam.MultiQuestSelect		multiSelect = null;

		// フリーマップ遷移
		bool		isFreeMapSelect = ( masterData == null );
		if ( isFreeMapSelect ) {
			var		select = new MenuSallyParam.FreeMapSelect ( MasterList );
			multiSelect = new MenuSallyParam.MultiQuestSelect ( select );

		} else {
			var		select = new MenuSallyParam.QuestSelect ();
			select.MasterData = masterData;
			multiSelect = new MenuSallyParam.MultiQuestSelect ( select );
		}
		multiSelect.IsHost = true;

		var		btn = root.GetComponent<Button> ();
		btn.onClick.AddListener (	() => {
										LoadNextScene ( multiSelect, isFreeMapSelect );
									} );
	}

	private void SearchCallback ( QuestMasterData masterData, string roomName )
	{
		MenuSallyParam.MultiQuestSelect		multiSelect = null;
		// A room found by search is joined as a guest, and its quest type picks the wrapper. The
		// final argument is always false here, so this path always goes to the preparation scene.
		switch ( masterData.type_ ) {
		case QuestType.Free:
			multiSelect = new MenuSallyParam.MultiQuestSelect ( new MenuSallyParam.FreeMapSelect () { MasterData = masterData } );
			break;
		default:
			multiSelect = new MenuSallyParam.MultiQuestSelect ( new MenuSallyParam.QuestSelect () { MasterData = masterData } );
			break;
		}
		multiSelect.IsHost = false;
		multiSelect.RoomName = roomName;

		LoadNextScene ( multiSelect, false );
	}

	public void SetupGuestLayout ()
	{
		// ゲストレイアウト
		this.guest_ = this.RootObject.transform.Find ( "Guest" ).gameObject;
		// The guest layout stays hidden until SetActive(true) is called.
		this.guest_.SetActive ( false );
	}

	public void RegisterBackAction ( System.Action action )
	{
		this.backAction_ = action;
	}

	/**
	 * 次遷移に渡すデータ作成
	 */
	private void LoadNextScene ( MenuSallyParam.MultiQuestSelect param, bool isFreeMapSelect )
	{
		// The parameter is stored as DeliverObject, where MenuFreeMapSelect.Start reads it as a
		// MultiQuestSelect. The free-map path plays its confirm sound here, while
		// LoadPreparationScene plays its own.
		SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;

		if ( isFreeMapSelect ) {
			AudioManager.PlaySe ( "SOk" );
			MenuManager.LoadStart ( MenuManager.Scene.FreeMapSelect );
		} else {
			LoadPreparationScene ();
		}
	}
} // class MenuMultiQuestLayout


public class MenuMultiQuestSelect : MenuQuestSelect
{
	private CachedGameObject		cacheObj_ = new CachedGameObject ( "UI/BattleSelect/Parts/QuestMultiScroll" );


	/// <summary>
	/// Shows the multiplayer tutorial if it has not been viewed, instantiates the layout prefab and
	/// sets up the layout component. The layout needs its master list, root, guest layout and back
	/// action before its Start runs, because Start uses all of them.
	/// </summary>
	protected override void ProcAwake ()
	{
		// チュートリアル表示判別
		var		type = MenuTutorialImage.Type.MultiQuest;
		if ( !Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial ( type ) ) {
			var		tutorialImage = MenuTutorialImage.GetTutorialImage ( this.gameObject );
			tutorialImage.Show ( type );
		}

		// 対戦型ミッションセレクト
		var		questLayout = MenuInstantiateObject.Instantiate ( this.transform, this.cacheObj_.I, "QuestMultiScroll" );

		if ( SingletonBehaviour<MenuManager>.Instance != null ) {
			var		deliverObj = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
			// An incoming DeliverParam replaces MasterList with its own; otherwise the inherited
			// value is kept.
			if ( deliverObj != null ) {
				this.MasterList = deliverObj.MasterList;
			}
		}

		var		layoutManager = this.gameObject.AddComponent<MenuMultiQuestLayout> ();
		layoutManager.SetQuestMasterList ( this.MasterList );
		layoutManager.SetRootObject ( questLayout );
		layoutManager.SetupGuestLayout ();
		layoutManager.SetRewardDialog ( this.RewardDialog );
		layoutManager.RegisterBackAction ( BackButtonCallback );
		layoutManager.SetActive ( true );

		MenuManager.RegisterBackButtonAction ( BackButtonCallback );
	}

	protected override void ProcStart ()
	{
	}

} // class MenuMultiQuestSelect


public class MenuMultiFreeMapPlate : MenuQuestStagePlateBase<QuestMasterData>
{
	private CachedGameObject cacheObj_ = new CachedGameObject ( "UI/BattleSelect/Parts/PlateQuest" );

	public MenuMultiFreeMapPlate ( Transform parent, string name )
	{
		Initialize ( parent, this.cacheObj_.I, name );
	}

	/// <summary>
	/// Fills the plate only when masterData is null; with any quest passed in, it returns and
	/// leaves the plate unchanged.
	/// </summary>
	public override void Setup ( QuestMasterData masterData, bool isCleared )
	{
		if ( masterData != null ) {
			return;
		}
		Setup ( isCleared );
	}

	private void Setup ( bool isCleared )
	{
		var		baseTransform = Root.GetChild ( 0 );

		// ミッション名
		string		missionName = MixedTextMasterData.GetValue ( "MenuMultiFreeMap" );
		var		missionNameText = baseTransform.Find ( "StageName" ).GetComponent<TextMeshProUGUI> ();
		missionNameText.text = missionName;

		// バナー
		var		announcement = MixedTextMasterData.GetValue ( "MenuMultiFreeMapExplain" );
		var		announcementText = baseTransform.Find ( "Announcements" ).GetComponent<TextMeshProUGUI> ();
		announcementText.text = announcement;

		// アイコン
		SetIcon ( IconRoot, "IconItemTreasureMap" );

		// 達成マーク
		var		achievementIcon = baseTransform.Find ( "AchievementIcon" ).gameObject;
		achievementIcon.SetActive ( isCleared );

		// 残り回数
		baseTransform.Find ( "RestCount" ).gameObject.SetActive ( false );

		// 所要時間
		var		timeText = baseTransform.Find ( "TineCounts/Minutes" ).GetComponent<TextMeshProUGUI> ();
		// Duration and calorie cost have no single value for the free map, so both show "?".
		timeText.text = "?";

		// 推奨レベル
		var		levelText = baseTransform.Find ( "EstimatedLevel/LevelCount" ).GetComponent<TextMeshProUGUI> ();
		// Rank 1 shows a full-width "１", and a higher rank such as 5 shows "１～5".
		levelText.text = ( LoadUserData.Player.Rank > 1 ) ? "１～" + LoadUserData.Player.Rank.ToString () : "１";

		// 消費カロリー
		var		calorieText = baseTransform.Find ( "GameObject/CaloriesCount" ).GetComponent<TextMeshProUGUI> ();
		calorieText.text = "?";

		// ミッション概要
		var		questOverviewButton = baseTransform.Find ( "BtnQuestOverview" ).GetComponent<Button> ();
		questOverviewButton.gameObject.SetActive ( false );
	}
} // class MenuMultiFreeMapPlate
