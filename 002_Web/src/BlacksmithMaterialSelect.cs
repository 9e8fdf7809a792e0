/*
 * Lists the player's other copies of the selected equipment so some can be picked as reinforce
 * materials. Setup clears the old plates, collects the matching items, sizes the scroll content
 * and starts a coroutine that builds one plate per frame. Tapping a plate toggles it in
 * PickupList, up to NeedAmount, with numbered badges kept in step. Picks stay across Setup calls
 * and get their badges back while plates are rebuilt, until ClearPickupList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BlacksmithMaterialSelect : BlacksmithBase
{
	public List<MenuEquipmentData>  PickupList { get { return pickup_; } }

	public BlacksmithMaterialSelect()
	{
		badge_ = new BlacksmithMaterialBadge();
		holder_ = new List<MenuEquipmentInfo>();
		pickup_ = new List<MenuEquipmentData>();
	}

	public void Create(GameObject gameObject)
	{
		Initialize(gameObject);

		layoutGrp_ = Root.Find("List/Scroll View/Viewport/ListLayout").GetComponent<GridLayoutGroup>();
	}

	/// <summary>
	/// Ignored while the build coroutine is running. Candidates share the selected item's MasterId
	/// but not its UniqueId.
	/// </summary>
	public void Setup(MenuEquipmentData selectData)
	{
		if ( isSetting_ )
		{
			return;
		}

		select_ = selectData;

		badge_.Setup( Root, select_.Data.NeedAmount );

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

		// 素材装備だけを抽出
		var itemList = 
					LoadUserData.User.EquipmentList.Values
					.Where( item => 
					{ 
						return item.Data.MasterId == selectData.Data.MasterId && item.Data.UniqueId != selectData.Data.UniqueId; 
					});
					
		// ユーザーの装備にある素材装備をすべて登録
		foreach( var data in itemList)
		{
			MenuEquipmentInfo info = new MenuEquipmentInfo();
			info.SetEquipmentData( data );
			holder_.Add( info );
		}

		// スクロールサイズの調整を行なう
		float y = 0;
		RectTransform rootRect = layoutGrp_.transform as RectTransform;
		y += layoutGrp_.cellSize.y * holder_.Count;
		y += layoutGrp_.spacing.y * holder_.Count;
		y += layoutGrp_.padding.bottom;
		rootRect.sizeDelta = new Vector2( rootRect.sizeDelta.x, y );

		var coroutine = Root.gameObject.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine( new MenuCoroutineFunc( SetupCoroutine ) );
	}

	/// <summary>
	/// Sorts by reinforce level, highest first, then builds one plate per frame. The badge counts
	/// are shown once every plate exists.
	/// </summary>
	IEnumerator SetupCoroutine()
	{
		isSetting_ = true;

		// 装備ランクは降順
		holder_.Sort( (a,b) => { return MenuProperty.Descending( a.EquipmentData.Data.ReinforceLevel, b.EquipmentData.Data.ReinforceLevel ); } );

		// 切り替えに時間がかかるのでコルーチンに変更
		foreach( var info in holder_ )
		{
			MenuEquipmentUnitPlate plate = new MenuEquipmentUnitPlate( layoutGrp_.transform );
			plate.SetEquipmentData( info.EquipmentData );
			plate.SetButtonAction( SelectPlateAction );
			plate.SetActive( true );

			// 削除のためにアタッチオブジェクトを保存
			info.SetAttachObject( plate.Root.gameObject );

			// ピックアップしたデータにくわえる
			if ( pickup_.Exists( (data) => { return data.Data.UniqueId == info.EquipmentData.Data.UniqueId; } ) )
			{
				badge_.Add( info.AttachObject.transform, info.EquipmentData.Data );
			}

			yield return null;
		}

		badge_.ShowNumber( true );

		isSetting_ = false;
	}

	/// <summary>
	/// Removes every badge before emptying the list, since Remove needs each item's data.
	/// </summary>
	public void ClearPickupList()
	{
		pickup_.ForEach( item => { badge_.Remove( item.Data ); } );
		pickup_.Clear();
	}

	/// <summary>
	/// Tapping a picked item unpicks it. A new pick is refused once NeedAmount items are picked.
	/// </summary>
	void SelectPlateAction( MenuEquipmentData data )
	{
		// 既に張り付けているかチェック
		var picked = pickup_.Find( item => { return item.Data.UniqueId == data.Data.UniqueId; } );

		// 張り付けていたら剥がす
		if ( picked != null )
		{
			badge_.Remove( picked.Data );
			pickup_.Remove( picked );
			return;
		}

		// 管理数を超えていたら選択できない
		if ( pickup_.Count >= select_.Data.NeedAmount )
		{
			return;
		}

		// ホルダーからデータをもらってくる
		var info = holder_.Find( item => { return item.EquipmentData.Data.UniqueId == data.Data.UniqueId; } );
		pickup_.Add( info.EquipmentData );
		badge_.Add( info.AttachObject.transform, info.EquipmentData.Data );
	}

	//
	// メンバ実装
	//
	private MenuEquipmentData         select_ = null;
	private List<MenuEquipmentInfo>   holder_ = null;
	private List<MenuEquipmentData>   pickup_ = null;
	private BlacksmithMaterialBadge   badge_ = null;
	private GridLayoutGroup           layoutGrp_ = null;
	private bool                      isSetting_ = false;
}
