/*
 * Runs the free-map departure screen: the player first picks a helper, then picks a free-quest
 * difficulty and departs with the current party plus that helper. Awake builds the helper-select
 * root and the in/out animator. Start reads MenuManager.DeliverObject, which can be a
 * FreeMapSelect, a MultiQuestSelect wrapping one, or a DeliverParam coming back from the party
 * editor that holds one of those. From it, Start builds the difficulty-sorted quest list and the
 * member display. Each frame, Update drives either the helper list or the map panel, as chosen by
 * isShowHelperList_. LoadSallyScene then fills the parameter object still held in DeliverObject
 * and either loads the sally scene or runs the multiplayer action.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Web;

public class MenuFreeMapSelect : MonoBehaviour
{
	/// <summary>
	/// Carries state through the party-editor round trip. KeepObject is the DeliverObject that was
	/// current before leaving this screen, and HelperData is the chosen helper. When Start finds
	/// one, it puts KeepObject back and skips the helper list.
	/// </summary>
	public class DeliverParam
	{
		public DeliverParam (object keepObject, MenuHelperData helperData)
		{
			this.KeepObject = keepObject;
			this.HelperData = helperData;
		}

		public object KeepObject {
			get; private set;
		}

		public MenuHelperData HelperData {
			get; private set;
		}
	}

	/** マイルストーン */
	private MenuMilestone			milestone_ = null;
	/// <summary>
	/// Plays the in and out animations of the FreeMapBefore child, which is the map panel.
	/// </summary>
	private MenuInOutAnimator		animator_ = null;
	private GameObject				beforeRoot_ = null;
	private TextMeshProUGUI			difficultyText_ = null;
	private ExButton				easyBtn_ = null;
	private ExButton				hardBtn_ = null;
	/// <summary>
	/// True while a character detail view opened from this screen is showing; UpdateFreeMapSelect
	/// then only waits for its back flag.
	/// </summary>
	private bool					isDetail_ = false;
	/// <summary>
	/// Blocks a second LoadSallyScene until LoadSceneCoroutine has finished and cleared it.
	/// </summary>
	private bool					isLoadSally_ = false;
	private ExButton				sallyBtn_ = null;
	[SerializeField]
	public Camera					camera_ = null;
	private MenuSallyMembers		members_ = null;
	private GameObject				helperRoot_ = null;
	/// <summary>
	/// Stays null when no helper entry could be turned into helper data; members and the detail
	/// view then get null or skip the helper.
	/// </summary>
	private MenuHelperData			helperData_ = null;
	private MenuHelperSelect		helperSelect_ = null;
	/// <summary>
	/// Holds only Free quests, sorted by ascending difficulty; questIndex_ and questData_ point at
	/// the selected entry.
	/// </summary>
	private List<QuestMasterData>	questList_ = null;
	private QuestMasterData			questData_ = null;
	private int						questIndex_ = 0;
	private bool					isShowHelperList_ = false;
	/// <summary>
	/// Non-null only when the screen was opened through a MultiQuestSelect; LoadSceneCoroutine uses
	/// it to choose the multiplayer path.
	/// </summary>
	private MenuMultiSallyAction	multiSallyAction_ = null;

	/** 起動時処理 */
	private void Awake ()
	{
		// The screen starts in helper-list mode; Start switches this off when it is returning from
		// the party editor.
		this.isShowHelperList_ = true;

		this.beforeRoot_ = transform.Find ( "FreeMapBefore" ).gameObject;
		this.animator_ = new MenuInOutAnimator ( this.beforeRoot_.GetComponent<Animator> () );

		this.milestone_ = new MenuMilestone ( transform, name + "Milestone" );

		this.questList_ = null;
		this.questIndex_ = 0;

		// A RectTransform child at the local origin with unit scale gives MenuHelperSelect a place
		// to build its UI under this screen.
		this.helperRoot_ = new GameObject ( "HelperRoot" );
		var	helperRectTransform = this.helperRoot_.AddComponent<RectTransform> ();
		helperRectTransform.SetParent ( transform );
		helperRectTransform.localPosition = Vector3.zero;
		helperRectTransform.localScale = Vector3.one;
		this.helperSelect_ = new MenuHelperSelect ( helperRectTransform );
	}

	/** 開始時処理 */
	private void Start ()
	{
		Telemetry.SceneRecord.Send ( Telemetry.SceneRecord.Type.MenuFreeQuestSelect );

		Transform			baseTransform = this.beforeRoot_.transform.Find ( "Base" );

		this.milestone_.Title.text = MixedTextMasterData.GetValue ( "MenuTitleFreeMapSelect" );

		// 外部パラメータ引き継ぎ
		var	deliverParam = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
		// Returning from the editor: the helper is reused, and the wrapped object is restored so
		// that the casts below find a FreeMapSelect or MultiQuestSelect again.
		if ( deliverParam != null ) {
			this.isShowHelperList_ = false;
			this.helperData_ = deliverParam.HelperData;
			SingletonBehaviour<MenuManager>.Instance.DeliverObject = deliverParam.KeepObject;
		} else {
			// ヘルパーリストを作成
			Web.ResponseHelperSelect.HelperInfo[]	helperArray = Singleton<MenuLocalDataUtility>.Instance.GetHelperInfo ();
			// Shuffling first makes the default helper a random valid entry; entries for which
			// Create returns null are skipped, and if none is left helperData_ stays null.
			helperArray.Shuffle ();
			this.helperData_ = helperArray.Select ( MenuHelperData.Create ).Where ( x => ( x != null ) ).FirstOrDefault ();
		}

		this.sallyBtn_ = baseTransform.Find ( "BtnSally" ).GetComponent<ExButton> ();

		var		multiSelect = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.MultiQuestSelect;
		if ( multiSelect == null ) {
			// Without a multiplayer wrapper, the DeliverObject is read as a FreeMapSelect and its
			// master list is filtered down to Free quests.
			var		param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.FreeMapSelect;
			this.questList_ = param.MasterList.QuestData.Where ( masterData => ( masterData.type_ == QuestType.Free ) ).ToList ();

			this.multiSallyAction_ = null;

		} else {
			var		param = multiSelect.SelectData as MenuSallyParam.FreeMapSelect;
			this.questList_ = param.MasterList.QuestData.Where ( masterData => ( masterData.type_ == QuestType.Free ) ).ToList ();

			// In multiplayer mode the normal sally button is hidden and the inner Btn of
			// BtnMultiDecision takes its place, so the listener added below goes to the decision
			// button.
			this.multiSallyAction_ = new MenuMultiSallyAction ( this.beforeRoot_, multiSelect );

			this.sallyBtn_.gameObject.SetActive ( false );
			var		decissionTransform = baseTransform.Find ( "BtnMultiDecision" );
			decissionTransform.gameObject.SetActive ( true );
			this.sallyBtn_ = decissionTransform.Find ( "Btn" ).GetComponent<ExButton> ();
		}

		// Ascending order lets the difficulty buttons step one quest harder or easier, and lets
		// SetDifficulty find the rank limit by scanning from the start.
		this.questList_.Sort (	( a, b ) => {
									return MenuProperty.Ascending ( a.difficulty_, b.difficulty_ );
								} );

		this.sallyBtn_.onClick.AddListener ( LoadSallyScene );
		this.sallyBtn_.SetButtonSE ( ExButton.SEType.None );

		// 難易度を設定
		int		difficulty = Singleton<MenuLocalDataUtility>.Instance.GetDifficultyOnFreeMap ();
		// Restores the last saved difficulty. FindIndex gives -1 when that difficulty is absent,
		// and Max turns this into 0, the easiest quest. For example, with difficulties [1,3,5], a
		// saved 5 gives index 2 and a saved 4 gives index 0. The list must hold at least one
		// quest.
		this.questIndex_ = Mathf.Max ( this.questList_.FindIndex ( ( questData ) => ( questData.difficulty_ == difficulty ) ), 0 );
		this.questData_ = this.questList_ [this.questIndex_];

		// メンバー選択を作成
		this.members_ = new MenuSallyMembers ( baseTransform, this.camera_, ( this.helperData_ != null ) ? this.helperData_.CharacterData : null );

		var		difficultyTransform = baseTransform.Find ( "Difficulty/Counter" );
		this.difficultyText_ = difficultyTransform.Find ( "Number/TextCount" ).GetComponent<TextMeshProUGUI> ();
		this.easyBtn_ = difficultyTransform.Find ( "BtnWeak" ).GetComponent<ExButton> ();
		this.hardBtn_ = difficultyTransform.Find ( "BtnStrong" ).GetComponent<ExButton> ();

		// Each OnRepeat event moves one step through questList_; SetDifficulty clamps the result.
		this.easyBtn_.OnRepeat.AddListener ( () => { SetDifficulty ( -1 ); } );
		this.hardBtn_.OnRepeat.AddListener ( () => { SetDifficulty ( 1 ); } );

		// A step of zero still clamps the restored index to the rank limit and fills in the text,
		// the saved value and the button states.
		SetDifficulty ( 0 );

		this.isDetail_ = false;
		this.isLoadSally_ = false;

		// ヘルパー選択リスト表示切り替え
		SetShowHelperList ( this.isShowHelperList_ );
	}

	/** 更新処理 */
	private void Update ()
	{
		if ( this.isShowHelperList_ ) {
			UpdateHelperSelect ();
		} else {
			UpdateFreeMapSelect ();
		}
	}
	
	/** 戻るボタン処理 */
	private void BackButtonCallback ()
	{
		// From the helper list this leaves for the home screen and drops the delivered object;
		// from the map panel it only returns to the helper list.
		if ( this.isShowHelperList_ ) {
			SingletonBehaviour<MenuManager>.Instance.DeliverObject = null;

			// ホーム画面
			MenuManager.LoadStart ( MenuManager.Scene.Home );
		} else {
			SetShowHelperList ( true );
		}
	}

	/** サリースタート */
	private void LoadSallyScene ()
	{
		if ( this.isLoadSally_ ) {
			return;
		}
		this.isLoadSally_ = true;

		StartCoroutine ( LoadSceneCoroutine () );
	}

	private IEnumerator LoadSceneCoroutine ()
	{
		// The coroutine keeps isLoadSally_ set until it ends, so repeated presses do nothing while
		// it runs.
		UserData	userData = Singleton<LoadUserData>.Instance.Data;

		// 装備枠のストックが上限かどうか
		bool		isStockOver = MenuCommonDialog.CheckEquipmentStockOver ();

		// ストックが上限を超えているとき
		if ( isStockOver ) {
			// When the equipment stock is over its limit, nothing departs: the coroutine waits
			// while the common dialog is showing, then only clears the guard so the player can try
			// again.
			AudioManager.PlaySe ( "SOk" );
			yield return new WaitWhile ( ()=>MenuCommonDialog.IsShowing );
		} else {
			// メンバーリストを作成
			List<MenuCharacterData>			memberList = new List<MenuCharacterData> ();
			List<MenuAssistCharacterData>	assistList = new List<MenuAssistCharacterData> ();
			int								curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex ();

			memberList.AddRange ( userData.PartyList [curPartyIndex].YaorozuList );
			assistList.AddRange ( userData.PartyList [curPartyIndex].AssistList );

			// The helper is appended after the party members, so helperData_ must be set by this
			// point; empty assist slots are dropped, while member slots are kept as they are.
			memberList.Add ( this.helperData_.CharacterData );
			assistList.RemoveAll ( item=>(item==null) );

			if ( this.multiSallyAction_ == null ) {
				var		param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.FreeMapSelect;
				param.MasterData = this.questData_;
				param.MemberList = memberList;
				param.AssistList = assistList;
				// PartyNo is one-based, so party index 0 is sent as 1.
				param.PartyNo = curPartyIndex + 1;
				param.Helper = this.helperData_;
				MenuManager.LoadStart ( MenuManager.Scene.Sally );
			} else {
				// The FreeMapSelect inside the wrapper is filled the same way as in single play,
				// and the coroutine waits for the multiplayer action before clearing the guard.
				var		multi = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.MultiQuestSelect;
				var		free = multi.SelectData as MenuSallyParam.FreeMapSelect;
				free.MasterData = this.questData_;
				free.MemberList = memberList;
				free.AssistList = assistList;
				free.PartyNo = curPartyIndex + 1;
				free.Helper = this.helperData_;

				yield return this.multiSallyAction_.LoadMultiPlayAction ();
			}
		}

		this.isLoadSally_ = false;
		yield return null;
	}

	/// <summary>
	/// Each time the panel is shown it registers BackButtonCallback again, plays the in or out
	/// animation, and shows or hides the milestone along with it.
	/// </summary>
	public void SetActive ( bool isActive )
	{
		if ( isActive ) {
			MenuManager.RegisterBackButtonAction ( BackButtonCallback );
			this.animator_.In ();
		} else {
			this.animator_.Out ();
		}

		if ( this.milestone_ != null ) {
			this.milestone_.SetActive ( isActive );
		}
	}

	/// <summary>
	/// FadeIn and FadeOut show or hide whichever panel the current mode selects: the helper list or
	/// the map panel.
	/// </summary>
	public IEnumerator FadeIn ()
	{
		// マイルストーンがロードし終わるまで待つ
		yield return new WaitWhile ( ()=>{ return this.milestone_==null; } );

		if ( this.isShowHelperList_ ) {
			this.helperSelect_.SetActive ( true );
		} else {
			SetActive ( true );
		}

		yield return null;
	}

	public IEnumerator FadeOut ()
	{
		// マイルストーンがロードし終わるまで待つ
		yield return new WaitWhile ( ()=>{ return this.milestone_==null; } );

		if ( this.isShowHelperList_ ) {
			this.helperSelect_.SetActive ( false );
		} else {
			SetActive ( false );
		}
		yield return null;
	}

	/** 難易度の切り替え */
	private void SetDifficulty ( int addIndex )
	{
		int		minIndex = 0;
		int		maxIndex = 0;

		var		player = LoadUserData.Player;
		// maxIndex stops at the first quest whose difficulty is at or above the player rank, and
		// falls back to the last entry if none is. With rank 4 and difficulties [1,3,5,7], it
		// stops at index 2, so difficulty 5 is selectable, but UpdateFreeMapSelect disables
		// departure because 5 is above 4.
		for ( ; maxIndex<this.questList_.Count ; maxIndex++ ) {
			var		questData = this.questList_ [maxIndex];
			if ( questData.difficulty_ >= player.Rank ) {
				break;
			}
		}
		maxIndex = Mathf.Min ( maxIndex, this.questList_.Count - 1 );

		this.questIndex_ = Mathf.Clamp ( this.questIndex_ + addIndex, minIndex, maxIndex );
		this.questData_ = this.questList_ [this.questIndex_];

		int		difficulty = this.questData_.difficulty_;
		this.difficultyText_.text = difficulty.ToString ();

		Singleton<MenuLocalDataUtility>.Instance.SetDifficultyOnFreeMap ( difficulty );

		this.members_.SetHelperData ( ( this.helperData_ != null ) ? this.helperData_.CharacterData : null );

		// Each button is disabled at its end of the range; with a one-entry range both are
		// disabled.
		this.easyBtn_.interactable = ( this.questIndex_ > minIndex );
		this.hardBtn_.interactable = ( this.questIndex_ < maxIndex );
	}

	/**
	 * 更新
	 */
	private void UpdateHelperSelect ()
	{
		// ClearResultId is called after each handled result so that the same result is not handled
		// again on the next frame. A Select result with no data only clears the result.
		switch ( this.helperSelect_.ResultId ) {
		case MenuHelperSelect.Result.Select:
			if ( this.helperSelect_.SelectData != null ) {
				this.helperData_ = this.helperSelect_.SelectData;
				this.members_.SetHelperData ( this.helperData_.CharacterData );

				// フリーマップ選択
				SetShowHelperList ( false );
			}
			this.helperSelect_.ClearResultId ();
			break;

		case MenuHelperSelect.Result.Back:
			BackButtonCallback ();
			this.helperSelect_.ClearResultId ();
			break;
		}
	}

	private void UpdateFreeMapSelect ()
	{
		// While a detail view is open, selections are cleared each frame and the sally-button
		// check is skipped. When the detail view reports back, it is closed, the members are
		// marked for refresh, and the panel is shown again.
		if ( this.isDetail_ ) {
			// 詳細表示チェック
			var		yaorozuDetail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
			if ( yaorozuDetail != null ) {
				// 戻るフラグがONになっているとき
				if ( yaorozuDetail.IsBack ) {
					yaorozuDetail.ClearBackFlag ();
					yaorozuDetail.SetActive ( false );

					// 妖怪変更
					members_.IsUpdateMember = true;

					SetActive ( true );
					this.isDetail_ = false;
				}
			}
			this.members_.ClearSelectIndex ();
			return;
		} else {
			// メンバーの更新チェック
			this.members_.Update ();

			// キャラクター選択
			if ( this.members_.SelectIndex >= 0 ) {
				// 詳細
				if ( this.members_.IsLongPress ) {
					// Slot indices below 3 are party slots, shown in Default mode with that
					// member's data; any other index shows the helper in Simple mode. A long press
					// hides this panel while the detail view is open.
					MenuYaorozuDetail.Mode		mode = MenuYaorozuDetail.Mode.Simple;
					MenuCharacterData			characterData = this.helperData_.CharacterData;
					if ( this.members_.SelectIndex < 3 ) {
						mode = MenuYaorozuDetail.Mode.Default;
						characterData = this.members_.GetCurrentMemberData ( this.members_.SelectIndex );
					}

					if ( characterData != null ) {
						MenuYaorozuDetail yaorozuDetail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail ();
						yaorozuDetail.Initialize ( mode );
						yaorozuDetail.SetYaorozuData ( characterData );
						yaorozuDetail.SetActive ( true );

						this.isDetail_ = true;
						SetActive ( false );

						AudioManager.PlaySe ( "SOk" );
					}
				} else {
					// A tap on a party slot opens the organize scene. The current DeliverObject
					// and the helper are wrapped in a DeliverParam so that Start can restore them
					// on return. A tap on any other slot plays the cancel sound and goes back to
					// the helper list.
					if ( this.members_.SelectIndex < 3 ) {
						AudioManager.PlaySe ( "SOk" );

						// 編成画面
						var		deliverData = new MenuOrganizeManager.DeliverParam ( MenuOrganizeManager.Mode.PartyEdit );
						deliverData.KeepData = new DeliverParam ( SingletonBehaviour<MenuManager>.Instance.DeliverObject, this.helperData_ );
						SingletonBehaviour<MenuManager>.Instance.DeliverObject = deliverData;
						MenuManager.LoadStart ( MenuManager.Scene.Yaorozu );
					} else {
						AudioManager.PlaySe ( "SCancel" );
						BackButtonCallback();
					}
				}

				this.members_.ClearSelectIndex();
			}
		}

		// サリーボタン
		UserData	userData = Singleton<LoadUserData>.Instance.Data;

		// The sally button is interactable only when the members are not swiping, every party slot
		// is filled, and the quest difficulty is not above the player rank.
		bool		isActive = true;
		if ( this.members_.IsSwipeMoving ) {
			isActive = false;
		}

		int				curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex ();
		PartyData		partyData = userData.PartyList [curPartyIndex];
		foreach ( var memberData in partyData.YaorozuList ) {
			if ( memberData == null ) {
				isActive = false;
			}
		}

		PlayerData		player = userData.Player;
		if ( ( this.questData_.difficulty_ > player.Rank ) ) {
			isActive = false;
		}

		this.sallyBtn_.interactable = isActive;
	}

	/// <summary>
	/// The helper list and the map panel are always set to opposite visibility. The free-map
	/// tutorial is shown the first time the map panel appears, as long as it has not been viewed
	/// yet.
	/// </summary>
	private void SetShowHelperList ( bool isShow )
	{
		this.isShowHelperList_ = isShow;
		this.helperSelect_.SetActive ( this.isShowHelperList_ );
		SetActive ( !this.isShowHelperList_ );

		// チュートリアル表示判別
		if ( !this.isShowHelperList_ ) {
			var		type = MenuTutorialImage.Type.FreeMap;
			if ( !Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial ( type ) ) {
				var		tutorialImage = MenuTutorialImage.GetTutorialImage ( this.gameObject );
				tutorialImage.Show ( type );
			}
		}
	}
}
