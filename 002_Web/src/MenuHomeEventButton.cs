/*
 * Wraps the home screen's event menu: an in/out animation and two buttons that open the event
 * selection scene on the global or local tab. Any completed click while the menu is shown raises a
 * close request. The owner polls IsRequireClose each frame and calls SetActive to show or hide the
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHomeEventButton
{
	//-------------------------------------------------------------
	public enum Event
	{
		New,
		Revival,
	}

	//-------------------------------------------------------------
	public MenuHomeEventButton(Transform parent)
	{
		parent_ = parent;
		Transform trans = parent_.Find("EventMenu");
		animator_ = new MenuInOutAnimator(trans.GetComponent<Animator>());
		Transform eventBtn = trans.Find("EventBtn");
		Button button = eventBtn.Find("BtnNew").GetComponent<Button>();
		button.onClick.AddListener(()=>{CallbackAction(Event.New);});
		button = eventBtn.Find("BtnReturn").GetComponent<Button>();
		button.onClick.AddListener(()=>{CallbackAction(Event.Revival);});
		// The starting active state follows animator layer 0, so a menu already playing In or Show
		// counts as open.
		isActive_ = animator_.IsName(0, "In") || animator_.IsName(0, "Show");
		isBtnDown_ = false;
	}

	//-------------------------------------------------------------
	public bool IsRequireClose()
	{
		if(isActive_)
		{
			// A release only closes the menu when its press was also seen while active and after
			// the last SetActive.
			if(Input.GetMouseButtonDown(0))
			{
				isBtnDown_ = true;
			}

			if(Input.GetMouseButtonUp(0) && isBtnDown_)
			{
				isBtnDown_ = false;
				return true;
			}
		}
		return false;
	}
	

	//-------------------------------------------------------------
	public void SetActive(bool isActive)
	{
		if(isActive)
		{
			animator_.In();
		}
		else
		{
			animator_.Out();
		}
		// Clearing the press flag drops any press that began before this change.
		isBtnDown_ = false;
		isActive_ = isActive;
	}

	//=============================================================
	// 非公開メンバ関数
	//=============================================================

	//-------------------------------------------------------------
	private void CallbackAction(Event eventId)
	{
		switch(eventId)
		{
		case Event.New:
			{
				// The parameter is stored on MenuManager before LoadStart so the event scene can
				// read which tab to open. New maps to the global tab and Revival maps to the local
				// tab.
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuEventManager.DeliverParam(null, MenuEventTable.Tab.Global);
				MenuManager.LoadStart(MenuManager.Scene.EventSelect);
			}
			break;

		case Event.Revival:
			{
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuEventManager.DeliverParam(null, MenuEventTable.Tab.Local);
				MenuManager.LoadStart(MenuManager.Scene.EventSelect);
			}
			break;
		}
	}

	//-------------------------------------------------------------
	private Transform parent_ = null;
	private MenuInOutAnimator animator_ = null;
	private bool isActive_ = false;
	private bool isBtnDown_ = false;
} // MenuHomeEventButton
