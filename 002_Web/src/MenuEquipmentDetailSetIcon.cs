/*
 * Rebuilds the equipment icon and element icon under the PosEquipIcon and PosElementIcon nodes of
 * a parent each time Setup runs. Each call destroys the old children, instantiates the prefabs,
 * makes the equipment icon non-interactable and sets its reinforce level. It then starts a
 * coroutine that sets the icon image and loads the element sprite synchronously. Both properties
 * return instances from the latest Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using starling;

/// <summary>
/// 画像設定クラス
/// </summary>
public class MenuEquipmentDetailSetIcon
{
	public MenuEquipmentDetailSetIcon(Transform parent)
	{
		parent_ = parent;
	}

	/// <summary>
	/// 武具アイコンのオブジェクトを取得
	/// </summary>
	public GameObject EquipmentIconObject
	{
		// equipIconObj_ is only assigned in Setup, so reading this property earlier dereferences
		// null.
		get { return equipIconObj_.GetObject(); }
	}

	/// <summary>
	/// 属性アイコンのオブジェクトを取得
	/// </summary>
	public GameObject ElementIconObject
	{
		get { return elementIconObj_.GetObject(); }
	}
	
	public void Setup(MenuEquipmentData equipData)
	{
		// 武具アイコンを表示
		RectTransform eup = parent_.Find("PosEquipIcon") as RectTransform;
		RectTransform elem = parent_.Find("PosElementIcon") as RectTransform;

		// Clearing the placeholders first keeps repeated Setup calls from stacking icons.
		eup.DestroyChildren();
		elem.DestroyChildren();

		equipIconObj_ =  new MenuInstantiateObject(
				eup, EquipmentIconUtility.IconPrefab, "EquipIcon", eup.sizeDelta);
		
		GameObject go = equipIconObj_.GetObject();

		// 押下設定
		EquipmentIconUtility.SetInteractableWithoutDisabled(go.transform, false);
		EquipmentIconUtility.SetEquipmentReinforce(go.transform, equipData.Data.ReinforceLevel);

		// 武具アイコンを取得・設定
		var component = go.AddComponent<MenuCoroutineComponent>();
		// The image coroutine runs on the icon object it fills, so a later Setup that destroys
		// that icon also stops its coroutine.
		component.SetCoroutine(new MenuCoroutineFunc<Transform, MenuEquipmentData>(
			MenuIconSetUtility.SetIconSync,
			go.transform,
			equipData));

		// 属性アイコン
		elementIconObj_ =  new MenuInstantiateObject(
				elem, EquipmentIconUtility.ElementIconPrefab, "ElementIcon", elem.sizeDelta);
		go = elementIconObj_.GetObject();
		
		Image img = go.transform.Find("Normal/Icon").GetComponent<Image>();
		// 属性画像
		MenuImageHolderData holder = 
			EquipmentIconUtility.GetElementImage(equipData.Data.Element, MenuImageLoadType.Sync);

		// The element sprite is assigned for every element value. No Void or None check is made
		// here.
		img.sprite = holder.Image;
	}

	/// <summary>
	/// 親
	/// </summary>
	private Transform parent_;

	/// <summary>
	/// 武具アイコンのインスタンス
	/// </summary>
	private MenuInstantiateObject equipIconObj_;

	/// <summary>
	/// 属性アイコンのインスタンス
	/// </summary>
	private MenuInstantiateObject elementIconObj_;

	/// <summary>
	/// 平坦化コールバック関数
	/// </summary>
	private static MenuCoroutineFunc<Transform, MenuEquipmentData>.DelegateFunc epu = 
		MenuIconSetUtility.SetIconSync;
}
