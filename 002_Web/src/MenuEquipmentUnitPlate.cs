/*
 * A list plate showing one equipment: name, stats, favorite mark, icon, in-use mark, ability and
 * element. The constructor instantiates the cached plate prefab, fills its placeholders with an
 * equipment icon, ability panel, element icon and equip mark, and wires the plate button.
 * SetEquipmentData writes all of these from one MenuEquipmentData. The argument-less overload
 * reapplies the stored data. Pressing the plate passes the stored data to the action set by
 * SetButtonAction.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using starling;

/// <summary>
/// プレートコンテンツ
/// </summary>
public class MenuEquipmentUnitPlate : MenuEquipmentPlate
{
	public MenuEquipmentUnitPlate(Transform parent)
	{
		// Initialize sets up Root from the cached prefab. All Finds below are relative to it.
		Initialize(parent, cacheUnit_.I, "EquipUnit");

		// Objectの作成
		statusRoot_ =  Root.Find("Btn/Normal/Status");
		{
			RectTransform rtrans = statusRoot_.Find("PosEquipIcon") as RectTransform;
			var inst = new MenuInstantiateObject(
				rtrans, EquipmentIconUtility.IconPrefab, "EquipIcon", rtrans.sizeDelta);
			// The icon is made non-interactable because the whole plate is the button.
			iconObj_ = inst.GetObject();
			EquipmentIconUtility.SetInteractableWithoutDisabled(iconObj_.transform, false);
		}
		{
			RectTransform rtrans = statusRoot_.Find("PosAbility") as RectTransform;
			// The ability panel is instantiated directly from its cached prefab, not through
			// MenuInstantiateObject.
			abilityObj_ = UnityEngine.Object.Instantiate(cacheAbility_.I, rtrans, false) as GameObject;
			abilityObj_.name = "Ability";
			abilityText_ = abilityObj_.transform.Find("Text").GetComponent<TextMeshProUGUI>();
		}
		{
			RectTransform rtrans = statusRoot_.Find("PosElementIcon") as RectTransform;
			var inst = new MenuInstantiateObject(
				rtrans, EquipmentIconUtility.ElementIconPrefab, "ElementIcon", rtrans.sizeDelta);
			// The wrapper's root is kept for showing or hiding the element icon, and the inner
			// Image for swapping its sprite.
			elementObj_ = inst.RootObject;
			elementImg_ = inst.GetObject().transform.Find("Normal/Icon").GetComponent<Image>();
		}
		{
			RectTransform rtrans = Root.Find("Btn/Normal/PosEquipMark") as RectTransform;
			var inst = new MenuInstantiateObject(
				rtrans, cacheMark_.I, "EquipMark", rtrans.sizeDelta);
			// The mark object is only toggled on and off, by the equipment's InUse flag.
			markObj_ = inst.RootObject;
		}

		data_ = null;
		action_ = null;

		// One listener per plate, added once in the constructor.
		button_ = Root.Find("Btn").GetComponent<ExButton>();
		button_.onClick.AddListener(ButtonCallback);
	}

	/// <summary>
	/// ボタンコンポーネント
	/// </summary>
	public ExButton Button
	{
		get { return button_; }
	}

	/// <summary>
	/// 設定された武具データ
	/// </summary>
	public MenuEquipmentData EquipmentData
	{
		get { return data_; }
	}

	/// <summary>
	/// 武具データを反映
	/// </summary>
	public void SetEquipmentData()
	{
		// Does nothing before the first SetEquipmentData with data.
		if (data_ == null) { return; }
		SetEquipmentData(data_);
	}

	/// <summary>
	/// 武具データを反映
	/// </summary>
	/// <param name="data"></param>
	public void SetEquipmentData(MenuEquipmentData data)
	{
		data_ = data;

		// The name combines category and master id, so master id 12 gives "EquipUnit_" + Category
		// + "_12".
		Root.name = "EquipUnit_" + data_.Data.Category + "_" + data_.Data.MasterId;

		// A fresh param object per call. Null data.Data would already have failed on the line
		// above.
		MenuEquipmentDetailParam details_param = new MenuEquipmentDetailParam();
		details_param.SetParam (data.Data);
		SetEquipmentStatus(statusRoot_, details_param);

		Transform fav = statusRoot_.Find ("Fav");
		// The Fav child is shown only for favorites.
		fav.gameObject.SetActive (data.Favorite);

		// 武具アイコンを反映
		if (0 < data.Data.MasterId)
		{
			// The icon image and reinforce level are set only when MasterId is above zero. For 0
			// or below, the icon keeps what it showed before.
			var component = Root.gameObject.AddComponent<MenuCoroutineComponent>();
			component.SetCoroutine(new MenuCoroutineFunc<Transform, MenuEquipmentData>(
				MenuIconSetUtility.SetIconSync,
				iconObj_.transform,
				data));

			EquipmentIconUtility.SetEquipmentReinforce(iconObj_.transform, data.Data.ReinforceLevel);
		}

		// 貸出装備を反映
		markObj_.SetActive(data.Data.InUse);

		// スキルを反映
		abilityObj_.SetActive(data.Data.Ability != null);
		if (data.Data.Ability != null) {
			abilityText_.text = data.Data.Ability.Name;
		}

		// 属性を反映
		bool isExistElement = (data.Data.Element != Element.Void &&
			data.Data.Element != Element.None );
		// Both Void and None count as no element, and the element icon is hidden for either.
		elementObj_.SetActive(isExistElement);
		if (isExistElement) {
			MenuImageHolderData elemImage = 
				EquipmentIconUtility.GetElementImage(data.Data.Element, MenuImageLoadType.Sync);
			// The element sprite is loaded synchronously and only when an element exists.
			elementImg_.sprite = elemImage.Image;
		}
	}

	// ステータスオブジェクトを設定
	void SetEquipmentStatus(Transform root, MenuEquipmentDetailParam param)
	{
		{
			// These Finds are not null-checked, unlike MenuEquipmentDetailSetStatus. The plate
			// prefab needs all five paths, and no description is written.
			TextMeshProUGUI obj = root.Find("Name/TextName").GetComponent<TextMeshProUGUI>();
			obj.text = param.Name;
		}
		{
			// Hp is written to a Count node, not Val.
			TextMeshProUGUI obj = root.Find("Hp/Body/Count").GetComponent<TextMeshProUGUI>();
			obj.text = param.Hp;
		}
		{
			TextMeshProUGUI obj = root.Find("Atk/Body/Val").GetComponent<TextMeshProUGUI>();
			obj.text = param.Atk;
		}
		{
			TextMeshProUGUI obj = root.Find("Sp/Body/Val").GetComponent<TextMeshProUGUI>();
			obj.text = param.Sp;
		}
		{
			TextMeshProUGUI obj = root.Find("Hit/Body/Val").GetComponent<TextMeshProUGUI>();
			obj.text = param.Hit;
		}
	}

	/// <summary>
	/// ボタンのアクションを設定する
	/// </summary>
	/// <param name="action"></param>
	public void SetButtonAction(Action<MenuEquipmentData> action)
	{
		// Replaces any earlier action. Only one handler is kept.
		action_ = action;
	}

	/// <summary>
	/// ボタンのコールバック
	/// </summary>
	private void ButtonCallback()
	{
		// Without an action, pressing the plate does nothing.
		if (action_ == null) { return; }
		// Passes data_ as it stands, which is null if no data was ever set.
		action_(data_);
	}

	/// <summary>
	/// 道具オブジェクト
	/// </summary>
	private GameObject iconObj_;

	/// <summary>
	/// レントオブジェクト
	/// </summary>
	private GameObject markObj_;

	/// <summary>
	/// スキルオブジェクト
	/// </summary>
	private GameObject abilityObj_;

	/// <summary>
	/// 属性オブジェクト
	/// </summary>
	private GameObject elementObj_;	

	/// <summary>
	/// ステータスのルート
	/// </summary>
	private Transform statusRoot_;

	/// <summary>
	/// スキルテキスト
	/// </summary>
	private TextMeshProUGUI abilityText_;

	/// <summary>
	/// 属性画像
	/// </summary>
	private Image elementImg_;

	/// <summary>
	/// ボタンコンポーネント
	/// </summary>
	private ExButton button_;

	/// <summary>
	/// 装備データ
	/// </summary>
	private MenuEquipmentData data_;

	/// <summary>
	/// ボタンアクション
	/// </summary>
	private Action<MenuEquipmentData> action_;

	/// <summary>
	/// キャッシュ
	/// </summary>
	private CachedGameObject cacheUnit_ = new CachedGameObject("UI/Equipment/EquipUnit");
	/// <summary>
	/// Each plate holds its own CachedGameObject instances for the mark and ability prefabs.
	/// </summary>
	private CachedGameObject cacheMark_ = new CachedGameObject("UI/Equipment/Parts/EquipMark");
	private CachedGameObject cacheAbility_ = new CachedGameObject("UI/Equipment/Parts/Ability");

	/// <summary>
	/// 平坦化コールバック
	/// </summary>
	private static MenuCoroutineFunc<Transform, MenuEquipmentData>.DelegateFunc eps = 
		MenuIconSetUtility.SetIconSync;
}
