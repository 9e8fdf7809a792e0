/*
 * Drives the home menu screen: Awake finds the buttons under the Home transform and wires each one
 * to a callback, builds three pop-out panels, and Start runs the tutorial step. Opening any panel
 * disables all three main buttons and enables the shared back button. Update polls each panel, and
 * when one reports a finished click, BackButtonCallback re-enables the main buttons, closes all
 * panels and disables the back button again. The sub buttons load other scenes through
 * MenuManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

public class MenuHome : MonoBehaviour {
	//-------------------------------------------------------------
	private MenuHomeLoginCheck login_;
	private MenuHomeInfoCheck  info_;
	private Button advenBtn_;
	private Button booksBtn_;
	private Button eventBtn_;
	private MenuHomeAdventureButton  adventure_;
	private MenuHomeEventButton      event_;
	private MenuHomeGraceButton      grace_;
	private MenuHomePopup            popup_;

	//-------------------------------------------------------------
	void Awake() {
		AudioManager.PlayBgm( Bgm.BHome, 0.5f );
		//
		var main   = transform.Find("Home");
		var mainbt = main.Find("MainBtn");
		var subbt  = main.Find("SubBtn");
		//
		adventure_ = new MenuHomeAdventureButton( transform );
		event_     = new MenuHomeEventButton(     transform );
		grace_     = new MenuHomeGraceButton(     transform );
		//
		advenBtn_ = mainbt.Find("BtnQuest")      .GetComponent<Button>();
		advenBtn_.onClick.AddListener( AdventureButtonCallback );
		//
		popup_ = new MenuHomePopup( main.Find("GuidePopUp") );
		//
		booksBtn_ = mainbt.Find("BtnBattleStage").GetComponent<Button>();
		booksBtn_.onClick.AddListener( PictureBookButtonCallback );
		//
		eventBtn_ = mainbt.Find("BtnEvent")      .GetComponent<Button>();
		eventBtn_.onClick.AddListener( EventButtonCallback );
		//
		Button obj = null;
		// One local is reused for each sub button because each one only needs its listener added.
		obj = subbt.Find("LayoutItem/Etc"      ) .GetComponent<Button>();
		obj.onClick.AddListener( EtcButtonCallback );
		obj = subbt.Find("LayoutItem/Notice"   ) .GetComponent<Button>();
		obj.onClick.AddListener( NoticeButtonCallback );
		obj = subbt.Find("LayoutItem/Present"  ) .GetComponent<Button>();
		obj.onClick.AddListener( PresentButtonCallback );
		// The badge transform under Present is kept so info_ can be initialized with it a few
		// lines below.
		var   pntran = subbt.Find("LayoutItem/Present/Normal/NumberBadge");
		obj = subbt.Find("LayoutItem/Challenge") .GetComponent<Button>();
		obj.onClick.AddListener( ChallengeButtonCallback );
		obj = subbt.Find("LayoutItem/Friend"   ) .GetComponent<Button>();
		obj.onClick.AddListener( FriendButtonCallback );
		login_ = gameObject.AddComponent<MenuHomeLoginCheck>();
		// Routes app-pause handling during web operations to the menu-specific handler while this
		// screen is up.
		BaseWebOperator.OnPausedApp = Singleton<OnPausedAppInMenu>.Instance;
		info_= gameObject.AddComponent<MenuHomeInfoCheck>();
		var test = Singleton<LoadUserData>.Instance.Data.HomeInfoCheckParam;
		info_.Initialize( test, pntran );
		MenuManager.RegisterBackButtonAction( BackButtonCallback );
		// No panel is open yet, so the back button starts disabled; each open callback enables it
		// and BackButtonCallback disables it again.
		MenuManager.SetBackButtonInteractable( false );
	}

	//-------------------------------------------------------------
	void Start() {
		SetupTutorial();
	}

	//-------------------------------------------------------------
	void Update() {
		// Only an open panel can report true. Any of the three reporting true runs the same full
		// reset, which closes every panel at once.
		if( adventure_.IsRequireClose() ) { BackButtonCallback(); }
		if( event_    .IsRequireClose() ) { BackButtonCallback(); }
		if( grace_    .IsRequireClose() ) { BackButtonCallback(); }
	}

	//-------------------------------------------------------------
	private void AdventureButtonCallback() {
		// All three open callbacks lock every main button, so two panels cannot be opened on top
		// of each other until BackButtonCallback unlocks them.
		MenuManager.SetBackButtonInteractable( true );
		adventure_.SetActive( true );
		advenBtn_ .interactable = false;
		booksBtn_ .interactable = false;
		eventBtn_ .interactable = false;
	}
	//-------------------------------------------------------------
	private void PictureBookButtonCallback() {
		MenuManager.SetBackButtonInteractable( true );
		grace_.SetActive( true );
		advenBtn_ .interactable = false;
		booksBtn_ .interactable = false;
		eventBtn_ .interactable = false;
	}
	//-------------------------------------------------------------
	private void EventButtonCallback() {
		MenuManager.SetBackButtonInteractable( true );
		event_.SetActive( true );
		advenBtn_ .interactable = false;
		booksBtn_ .interactable = false;
		eventBtn_ .interactable = false;
	}
	//-------------------------------------------------------------
	private void EtcButtonCallback() {
		// DeliverObject is cleared before loading the option scene, so it starts without any
		// object handed over from an earlier scene.
		SingletonBehaviour<MenuManager>.Instance.DeliverObject = null;
		MenuManager.LoadStart( MenuManager.Scene.Option );
	}
	//-------------------------------------------------------------
	private void NoticeButtonCallback() {
		MenuManager.LoadStart( MenuManager.Scene.Notice );
	}
	//-------------------------------------------------------------
	private void PresentButtonCallback() {
		MenuManager.LoadStart( MenuManager.Scene.Inbox );
	}
	//-------------------------------------------------------------
	private void ChallengeButtonCallback() {
		MenuManager.LoadStart( MenuManager.Scene.Challenge );
	}
	//-------------------------------------------------------------
	private void FriendButtonCallback() {
		MenuManager.LoadStart( MenuManager.Scene.Friend );
	}
	//-------------------------------------------------------------
	private void BackButtonCallback() {
		// Restores the state Awake leaves: main buttons usable, every panel animating out, back
		// button disabled.
		advenBtn_ .interactable = true;
		booksBtn_ .interactable = true;
		eventBtn_ .interactable = true;
		adventure_.SetActive( false );
		event_    .SetActive( false );
		grace_    .SetActive( false );
		MenuManager.SetBackButtonInteractable( false );
	}

	/// <summary> チュートリアル演出の設定 </summary>
	private void SetupTutorial() {
		// Only None, TutorialQuest and TutorialGacha go on to the tutorial messages; every other
		// state returns from the switch.
		var playerState = LoadUserData.User.PlayerDoneCondition;

		bool isTutorialBattleEnd = false;

		// チュートリアル演出を行う（開始ではない）タイミングかどうか
		switch( playerState ) {
		// TutorialGacha forces the second branch below (message 8-2 and FinishTutorial), whatever
		// the previous scene or restore point.
		case MenuProperty.PlayerDone.TutorialGacha : isTutorialBattleEnd = true; break;
		case MenuProperty.PlayerDone.None          :
		case MenuProperty.PlayerDone.TutorialQuest : break;
		default                                    : return;
		}

		// A stored Complete restore point skips everything, and FinishTutorial is what writes it.
		if( Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.Complete ) {
			return;
		}

		// チュートリアルガチャ演出
		var manager = SingletonBehaviour<MenuManager>.Instance;
		// The first message plays only if the previous scene was not Gacha, the restore point is
		// not GachaEnd, and the player state is not TutorialGacha; otherwise the closing message
		// plays.
		if( manager.PrevScene != MenuManager.Scene.Gacha &&
			Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.GachaEnd &&
			!isTutorialBattleEnd ) {
			if( manager.HeaderFooter != null ) {
				manager.HeaderFooter.Footer.CreateGuideTutorialGacha();
				manager.HeaderFooter.Footer.SetTapGuard( true );
				// Moving the tap guard to the last sibling draws it above its siblings, so it
				// takes UI raycasts first and blocks taps on them during the message.
				manager.HeaderFooter.TapGuard.transform.SetAsLastSibling();
				MapAction action = new MapAction( "Tutorial/Tutorial_Uzume_8-1" );
				StartCoroutine( ProcTutorialMessage( action, GotoTutorialGacha ) );
			}
		} else {
			if( manager.HeaderFooter != null ) {
				// The gacha guide is removed here because this branch ends the tutorial instead of
				// sending the player to the gacha.
				MenuRoot.HeaderFooter.Footer.DestroyGuideTutorialGacha();
				manager.HeaderFooter.TapGuard.SetActive( true );
				manager.HeaderFooter.TapGuard.transform.SetAsLastSibling();
				MapAction action = new MapAction( "Tutorial/Tutorial_Uzume_8-2" );
				StartCoroutine( ProcTutorialMessage( action, FinishTutorial ) );
			}
		}
	}

	/// <summary> チュートリアルメッセージの制御 </summary>
	private IEnumerator ProcTutorialMessage( MapAction mapAction, Action finishAction ) {
		// 秘蔵譜メッセージエリアがない場合
		if( !SingletonBehaviour<MapMessageHud>.IsValid ) {
			// The message HUD may not exist yet when Start runs, so the coroutine waits for it
			// before playing the action.
			yield return new WaitUntil( () => SingletonBehaviour<MapMessageHud>.IsValid );
		}
		yield return mapAction.Play();
		// Tween中にHideを呼ぶとエラー処理されるため、yieldなしで一瞬で消す
		SingletonBehaviour<MapMessageHud>.Instance.HideMonitorMessage( MonitorWindowPosition.Top );
		// The callback runs only after the message has played and been hidden.
		finishAction.Invoke();
	}

	private void GotoTutorialGacha() {
		var manager = SingletonBehaviour<MenuManager>.Instance;
		// The footer tap guard stays on after the first message, keeping the player limited to the
		// gacha guide.
		manager.HeaderFooter.Footer.SetTapGuard( true );
	}

	private void FinishTutorial() {
		var manager = SingletonBehaviour<MenuManager>.Instance;
		manager.HeaderFooter.TapGuard.SetActive( false );
		// Writing Complete makes later runs of SetupTutorial return at the restore-point check.
		Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint( MenuProperty.TutorialRestorePoint.Complete );
		popup_.Setup();
	}
}
