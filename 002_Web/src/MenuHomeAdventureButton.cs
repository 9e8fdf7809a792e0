/*
 * Runs the adventure pop-out menu under the AdventureMenu transform. The constructor wires its
 * three buttons to scene loads and reads the animator to learn whether the menu starts open.
 * SetActive plays the in or out animation and records the state. The owner polls IsRequireClose
 * every frame, and it reports true once a mouse press and release both happen while the menu is
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHomeAdventureButton {
	//---------------------------------------------------------
	public enum Adventure {
		Single = 0
		, Free
		, Multi
	}

	//---------------------------------------------------------
	private Transform          parent_;
	private MenuInOutAnimator  animator_;
	private bool               isActive_;
	private bool               isBtnDown_;

	//---------------------------------------------------------
	public MenuHomeAdventureButton( Transform parent  ) {
		parent_ = parent;
		var menu = parent_.Find("AdventureMenu");
		animator_ = new MenuInOutAnimator( menu.GetComponent<Animator>() );
		//
		var btn = menu.Find("AdventureBtn");
		var child = btn.Find("BtnSingle");
		var button = child.GetComponent<Button>();
		button.onClick.AddListener( () => CallbackAction(Adventure.Single) );
		//
		child = btn.Find("BtnBurari");
		button = child.GetComponent<Button>();
		button.onClick.AddListener( () => CallbackAction(Adventure.Free) );
		//
		child = btn.Find("BtnMulti");
		button = child.GetComponent<Button>();
		button.onClick.AddListener( () => CallbackAction(Adventure.Multi) );
		//
		isActive_  = animator_.IsName( 0, "In" ) || animator_.IsName( 0, "Show" );
		isBtnDown_ = false;
	}

	//---------------------------------------------------------
	public bool IsRequireClose() {
		if( isActive_ ) {
			// isBtnDown_ requires the press to start after opening, and SetActive clears it, so
			// the release of the click that opened the menu does not close it at once.
			if( Input.GetMouseButtonDown(0) ) { isBtnDown_ = true;                   }
			if( Input.GetMouseButtonUp  (0) && isBtnDown_ ) { isBtnDown_ = false; return true; }
		}
		return false;
	}

	//---------------------------------------------------------
	public void SetActive( bool isActive ) {
		if( isActive ) animator_.In();
		else           animator_.Out();
		isBtnDown_ = false;
		isActive_  = isActive;
	}

	//---------------------------------------------------------
	private void CallbackAction( Adventure adventureId ) {
		switch( adventureId ) {
			case Adventure.Single: MenuManager.LoadStart( MenuManager.Scene.SingleQuestSelect ); break;
			case Adventure.Multi:  MenuManager.LoadStart( MenuManager.Scene.MultiQuestSelect  ); break;
			case Adventure.Free:   MenuManager.LoadStart( MenuManager.Scene.FreeMapSelect     ); break;
		}
	}
}
