/*
 * Builds the character sort panel. It instantiates a scroll prefab and adds a ToggleGroup to its
 * layout, so only one sort choice is on at a time. Toggles are created from the sort item data
 * asset. Choosing has two stages: a toggle turning on records selectSortType_, and ExecuteAction
 * commits it to sortType_ and passes it to the save callback. Setup sets both fields and turns on
 * the matching toggle.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全ての武将のソート
/// </summary>
public class MenuYaorozuSort : IMenuSort {
	public MenuYaorozuSort(Transform root, MenuProperty.SortType type, Action<MenuProperty.SortType> setSaveData) 
	{
		const string sortPath = "UI/_Common/SortFilter/ScrollSort";
		GameObject sortObj = ResourceLoader.Load<GameObject>(sortPath, ResourceLoader.DataFolder.Root);
		GameObject instance = MenuInstantiateObject.Instantiate(root, sortObj, "ScrollSort");

		object_	 		= instance.transform;
		layout_ 		= object_.Find("Scroll View/Viewport/Layout");
		layout_.localPosition 	= new Vector3(0.0f, 0.0f, 0.0f);

		toggleGrp_ = layout_.gameObject.AddComponent<ToggleGroup>();

		sortItem_ = new MenuSortItem(toggleGrp_, this.layout_, "Menu/Scriptable/MenuYaorozuSortItemData");

		//初期化
		all_ = new List<MenuToggle>();
		MenuSortToggle win = sortItem_.Toggle;
		foreach (MenuProperty.SortType keyType in win.Types) {
			// The copy gives each listener its own key.
			MenuProperty.SortType sortKey = keyType;
			MenuToggle toggle = win.Get(sortKey);
			toggle.Toggle.onValueChanged.AddListener((value) => {
				ButttonCallback(sortKey,value);
			});
			all_.Add(toggle);
		}
		setSaveData_ = setSaveData;

		Setup(type);
	}
	public MenuProperty.SortType CurrentSort{
		get{return(sortType_);}
	}
	
	public void Setup(MenuProperty.SortType type)
	{
		// All toggles are cleared before the chosen one is turned on. Setting both fields makes
		// the pending choice equal the committed one.
		toggleGrp_.SetAllTogglesOff();
		sortType_ = type;
		selectSortType_ = type;
		
		MenuToggle toggle = sortItem_.Toggle.Get(CurrentSort);
		toggle.IsOn = true;
	}
	
	public void SetActive(bool isActive)
	{
		object_.gameObject.SetActive(isActive);
		if (true == isActive) {
			foreach (MenuToggle toggle in all_) {
				toggle.ToggleEvent.IsCallSe = false;
				toggle.InvokeToggleEvent(toggle.IsOn);
				toggle.ToggleEvent.IsCallSe = true;
			}
		}

	}
	/// <summary>
	/// The layout is fixed at the origin when built, so there is nothing to restore.
	/// </summary>
	public void ResetPosition()
	{
	}

	public void ButttonCallback(MenuProperty.SortType type, bool isTrue)
	{
		// Switching within the ToggleGroup also reports false for the toggle turned off. Only the
		// true call changes the selection.
		if(false == isTrue)
		{
			return;
		}

		selectSortType_ = type;
	}

	public void ExecuteAction()
	{
		sortType_ = selectSortType_;
		// Without a callback the sort is still committed but not saved.
		if (null != setSaveData_) {
			setSaveData_(CurrentSort);
		}
	}
	
	private Transform object_;
	private Transform layout_;

	private Action<MenuProperty.SortType> setSaveData_ = null;

	private MenuProperty.SortType sortType_;
	private MenuProperty.SortType selectSortType_;

	private ToggleGroup     toggleGrp_ = null;
	private MenuSortItem 	sortItem_  = null;
	private List<MenuToggle> all_ 	   = null;
}
