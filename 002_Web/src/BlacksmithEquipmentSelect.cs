/*
 * Shows the player's equipment in category tabs so one item can be picked for reinforcing. Create
 * builds the tab control, and a tap on a plate stores the item as SelectData. Setup rebuilds the
 * held list from the user's equipment, and each category change refills the visible plates in a
 * coroutine. A new refill first stops one that is still running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlacksmithEquipmentSelect : BlacksmithBase
{
	public bool               IsSelect   { get { return selectData_ != null; } }
	public MenuEquipmentData  SelectData { get { return selectData_; } }


	public void Create(GameObject gameObject, Camera drawCamera)
	{
		Initialize( gameObject );

		selectData_ = null;

		tabCtrl_ = new MenuEquipmentTableTabControl( Root );
		tabCtrl_.Tab.SetDrawingCamera(drawCamera);
		tabCtrl_.Tab.RegisterCategoryChangeAction( SetActiveItems );
		// The selection stays until ClearSelectData is called or a plate is tapped again.
		tabCtrl_.RegisterPlateButtonCallback( (data) => { selectData_ = data; } );

		holder_ = new List<MenuEquipmentInfo>();
	}

	public void Setup()
	{
		if ( tabCtrl_ == null )
		{
			return;
		}

		// Stops any unfinished refill before the held objects are destroyed, so it does not go on
		// using plates that are being cleared.
		DestroySetActiveItemCoroutine();
		
		// 一括解放
		holder_.ForEach( info =>
		{
			if ( info.AttachObject != null )
			{
				GameObject.Destroy( info.AttachObject );
				info.SetAttachObject( null );
			}
		} );
		holder_.Clear();

		tabCtrl_.RemoveAll();

		// ユーザーの装備をすべて登録
		foreach( var data in LoadUserData.User.EquipmentList.Values)
		{
			MenuEquipmentInfo info = new MenuEquipmentInfo();
			info.SetEquipmentData( data );
			holder_.Add( info );
		}

		SetActiveItems( tabCtrl_.Tab.CategoryId );
	}

	public void Update()
	{
		if (tabCtrl_ == null)
		{
			return;
		}
		tabCtrl_.Tab.UpdateSwipe();
	}

	/// <summary>
	/// Used both as the tab's category-change callback and by Setup. It always returns true.
	/// </summary>
	bool SetActiveItems( EquipmentCategory categoryId )
	{
		DestroySetActiveItemCoroutine();

		isSetting_ = true;
		var component = Root.gameObject.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine( new MenuCoroutineFunc<EquipmentCategory>( SetActiveItemCoroutine, categoryId ) );

		return true;
	}

	/// <summary>
	/// Hides every held item, then passes only the items of this category to the tab control's
	/// coroutine. The plates are updated after that coroutine finishes.
	/// </summary>
	IEnumerator SetActiveItemCoroutine( EquipmentCategory categoryId )
	{
		isSetting_ = true;

		// 所持している装備を一括非表示
		holder_.ForEach( item =>
		{
			item.SetActive( false );
		} );

		var itemList = 
			holder_
			.WhereOrEmpty( item => item.EquipmentData.Data.Category == categoryId )
			.ToList();

		// 切り替えに時間がかかるのでコルーチンに変更
		yield return tabCtrl_.SetActiveItemCoroutine(categoryId, itemList);
		tabCtrl_.UpdateEquipmentPlate( holder_ );

		isSetting_ = false;
	}

	public void ClearSelectData()
	{
		selectData_ = null;
	}

	//
	// 内部実装
	//
	void DestroySetActiveItemCoroutine()
	{
		if( isSetting_ )
		{
			var component = Root.gameObject.GetComponent<MenuCoroutineComponent>();
			if( component != null )
			{
				component.StopAllCoroutines();
				GameObject.Destroy( component );
			}

			tabCtrl_.DestroyTempporaryPlate();

			isSetting_ = false;
		}
	}

	private MenuEquipmentTableTabControl   tabCtrl_ = null;
	private List<MenuEquipmentInfo>        holder_ = null;
	private bool                           isSetting_ = false;

	private MenuEquipmentData              selectData_ = null;
}
