/*
 * Shows the icon for one gift or reward entry inside a given slot transform. ItemInfo holds type,
 * id and count and decides whether the count is meaningful. The outer class, built on
 * MenuSetGiftIcon, loads or takes the ItemData for that type and picks an icon prefab. It then
 * attaches a MenuCoroutineComponent that runs the matching coroutine from the base class. Each
 * Setup first calls Destroy, so only one icon object lives under the slot at a time. The
 * interactable flag is captured when an icon is built.
 */
using System;
using Web;

/// <summary>
/// アイテム欄に入れる
/// </summary>
public class MenuGiftItem : MenuSetGiftIcon
{
	/// <summary>
	/// 要素詰め
	/// </summary>
	public class ItemInfo
	{
		/// <summary>
		/// 個数使用フラグ取得
		/// </summary>
		public bool IsUseCount { get; private set; }
		
		/// <summary>
		/// 種別
		/// </summary>
		private ItemType type_;

		/// <summary>
		/// アイテムID
		/// </summary>
		private int id_;

		/// <summary>
		/// 個数
		/// </summary>
		private int num_;

		/// <summary>
		/// 種別を取得
		/// </summary>
		public ItemType Type { get { return type_; } }

		/// <summary>
		/// アイテムIDを取得
		/// </summary>
		public int Id { get { return id_; } }

		/// <summary>
		/// 個数
		/// </summary>
		public int Num { get { return num_; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ItemInfo(Web.ItemInfo info)
			: this(info.ItemType, info.item_id, info.item_num)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ItemInfo(ItemType type, int id, int num)
		{
			type_ = type;
			id_ = id;
			num_ = num;

			// Only these seven types show a count. Every other type has its count forced to 1, so
			// an Equip with num 5 ends up with Num 1.
			switch (Type)
			{
				case ItemType.PresentItem: IsUseCount = true; break;
				case ItemType.MapItem: IsUseCount = true; break;
				case ItemType.Material: IsUseCount = true; break;
				case ItemType.WarTicket: IsUseCount = true; break;
				case ItemType.LotteryCard: IsUseCount = true; break;
				case ItemType.SpiritBall: IsUseCount = true; break;
				case ItemType.Zenny: IsUseCount = true; break;
				default: num_ = 1; IsUseCount = false; break;
			}
		}
	}

	/// <summary>
	/// 記録したアイテム情報
	/// </summary>
	private ItemInfo info_;

	/// <summary>
	/// アイコン配置場所
	/// </summary>
	private UnityEngine.Transform posIcon_;

	/// <summary>
	/// 表示オブジェクト
	/// </summary>
	private MenuInstantiateObject object_;

	/// <summary>
	/// 記録したアイテムデータ
	/// </summary>
	private ItemData data_;

	/// <summary>
	/// アクティブ
	/// </summary>
	private bool isActive_;

	/// <summary>
	/// インタラクティブ
	/// </summary>
	private bool isInteractable_;

	/// <summary>
	/// アイテムデータ取得
	/// </summary>
	public ItemData Data { get { return data_; } }

	/// <summary>
	/// アイテム情報を取得
	/// </summary>
	public ItemInfo Info { get { return info_; } }

	/// <summary>
	/// アイテムが個数使用するかのフラグを取得
	/// </summary>
	public bool IsUseCount { get { return info_.IsUseCount; } }

	/// <summary>
	/// アクティブ
	/// </summary>
	public bool IsActive { get { return isActive_; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuGiftItem(UnityEngine.Transform posIcon)
	{
		object_ = null;
		posIcon_ = posIcon;
		// The active state starts from the slot object's own activeSelf rather than from a fixed
		// default.
		isActive_ = posIcon_.gameObject.activeSelf;
		isInteractable_ = false;

		data_ = null;
		// A placeholder info keeps Info and IsUseCount usable before the first Setup call.
		var itemInfo = new Web.ItemInfo()
		{
			item_type = ItemType.None.ToString(),
			item_id = 0,
			item_num = 0
		};
		info_ = new MenuGiftItem.ItemInfo(itemInfo);
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup(ItemInfo info)
	{
		// info_ is replaced before Destroy, and Destroy clears data_, so every case below must
		// load data_ again.
		info_ = info;
		var posicon = posIcon_ as UnityEngine.RectTransform;
		Destroy();
		// A type with no case here, such as None, builds no icon and leaves data_ null.
		switch (info_.Type)
		{
			case ItemType.Yaorozu:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				SetYaorozuIcon(posicon);
				break;
			case ItemType.Equip:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				SetEquipmentIcon(posicon);
				break;
			case ItemType.Material:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				SetMaterialIcon(posicon);
				break;
			case ItemType.WarTicket:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				var warTicket = (data_ as WarTicketItemData);
				// If the loaded data is not the expected subclass, no icon is built, but data_
				// keeps the loaded value.
				if (warTicket == null) { break; }
				SetTicketIcon(posicon, warTicket.MasterData.iconYaorozuId_);
				break;
			case ItemType.LotteryCard:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				var lotteryCard = (data_ as LotteryCardItemData);
				if (lotteryCard == null) { break; }
				SetItemIcon(posicon, "TicketGacha");
				break;
			case ItemType.SpiritBall:
				// SpiritBall and Zenny pass the count, not the id, to LoadItem, and their icon
				// name is fixed.
				data_ = ItemData.LoadItem(info_.Type, info_.Num);
				SetItemIcon(posicon, "SpiritBall");
				break;
			case ItemType.Zenny:
				data_ = ItemData.LoadItem(info_.Type, info_.Num);
				SetItemIcon(posicon, "Zenny");
				break;
			case ItemType.MapItem:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				var mapItem = (data_ as MapItemItemData);
				if (mapItem == null) { break; }
				SetItemIcon(posicon, mapItem.MasterData.IconName);
				break;
			case ItemType.PresentItem:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				var presentItem = (data_ as PresentItemData);
				if (presentItem == null) { break; }
				SetPresentItemIcon(posicon, presentItem.MasterData.iconName_);
				break;
			case ItemType.AssistCharacter:
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				SetAssistCharacterIcon(posicon);
				break;
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup(Web.ItemInfo itemInfo, ItemData itemData)
	{
		// This overload takes data the caller already loaded. Destroy runs before data_ is
		// assigned, so the given data is not wiped.
		var posicon = posIcon_ as UnityEngine.RectTransform;
		Destroy();
		info_ = new MenuGiftItem.ItemInfo(itemInfo);
		data_ = itemData;

		switch (info_.Type)
		{
			case ItemType.Yaorozu:
				SetYaorozuIcon(posicon);
				break;
			case ItemType.Equip:
				SetEquipmentIcon(posicon);
				break;
			case ItemType.Material:
				SetMaterialIcon(posicon);
				break;
			case ItemType.WarTicket:
				var warTicket = (data_ as WarTicketItemData);
				if (warTicket == null) { break; }
				SetTicketIcon(posicon, warTicket.MasterData.iconYaorozuId_);
				break;
			case ItemType.LotteryCard:
				var lotteryCard = (data_ as LotteryCardItemData);
				if (lotteryCard == null) { break; }
				SetItemIcon(posicon, "TicketGacha");
				break;
			case ItemType.SpiritBall:
				SetItemIcon(posicon, "SpiritBall");
				break;
			case ItemType.Zenny:
				SetItemIcon(posicon, "Zenny");
				break;
			case ItemType.MapItem:
				var mapItem = (data_ as MapItemItemData);
				if (mapItem == null) { break; }
				SetItemIcon(posicon, mapItem.MasterData.IconName);
				break;
			case ItemType.PresentItem:
				// PresentItem is the only case here that ignores the passed itemData and reloads
				// it by id.
				data_ = ItemData.LoadItem(info_.Type, info_.Id);
				var presentItem = (data_ as PresentItemData);
				if (presentItem == null) { break; }
				SetPresentItemIcon(posicon, presentItem.MasterData.iconName_);
				break;
			case ItemType.AssistCharacter:
				SetAssistCharacterIcon(posicon);
				break;
		}
	}

	/// <summary>
	/// アクティブを設定
	/// </summary>
	public void SetActive(bool isActive)
	{
		// Toggles the slot object itself, so the icon built under it is hidden or shown with it.
		isActive_ = isActive;
		posIcon_.gameObject.SetActive(isActive_);
	}

	/// <summary>
	/// 操作可能を設定
	/// </summary>
	public void SetInteractable(bool isInteractable)
	{
		// The value is only stored; icons already built keep the value they were given, and only
		// the next Setup picks up the change.
		isInteractable_ = isInteractable;
	}

	/// <summary>
	/// データとオブジェクトを削除
	/// </summary>
	public void Destroy()
	{
		// Clears the data as well, which is why the second Setup assigns data_ only after calling
		// this.
		data_ = null;
		if (object_ != null)
		{
			object_.DestroyObject();
			object_ = null;
		}
	}

	/// <summary>
	/// 八百万アイコンのセットアップ
	/// </summary>
	private void SetYaorozuIcon(UnityEngine.RectTransform posIcon)
	{
		// Returns before creating anything when the data has the wrong type or there is no image
		// manager instance, so object_ stays null and Destroy has nothing to remove.
		var yaorozu = (data_ as YaorozuItemData);
		if (yaorozu == null) { return; }

		var imageManager = Singleton<MenuImageManager>.Instance;
		if (imageManager == null) { return; }

		// The icon is named Icon and sized to the slot's sizeDelta.
		object_ = new MenuInstantiateObject(posIcon, CharaIconUtility.IconPrefab, "Icon", posIcon.sizeDelta);
		var obj = object_.GetObject();

		// The coroutine component is added to the icon object itself, so it is removed together
		// with that object when Destroy runs.
		var coroutine = obj.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, YaorozuItemData, bool>(
			SetYaorozuIconCoroutine, obj.transform, yaorozu, isInteractable_));
	}

	/// <summary>
	/// 装備アイコンのセットアップ
	/// </summary>
	private void SetEquipmentIcon(UnityEngine.RectTransform posIcon)
	{
		var equip = (data_ as EquipmentItemData);
		if (equip == null) { return; }

		var imageManager = Singleton<MenuImageManager>.Instance;
		if (imageManager == null) { return; }

		object_ = new MenuInstantiateObject(posIcon, EquipmentIconUtility.IconPrefab, "Icon", posIcon.sizeDelta);
		var obj = object_.GetObject();

		var coroutine = obj.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, EquipmentItemData, bool>(
			SetEquipmentIconCoroutine, obj.transform, equip, isInteractable_));
	}

	/// <summary>
	/// 素材アイコンのセットアップ
	/// </summary>
	private void SetMaterialIcon(UnityEngine.RectTransform posIcon)
	{
		var material = (data_ as MaterialItemData);
		if (material == null) { return; }

		var imageManager = Singleton<MenuImageManager>.Instance;
		if (imageManager == null) { return; }

		object_ = new MenuInstantiateObject(posIcon, MaterialIconUtility.IconPrefab, "Icon", posIcon.sizeDelta);
		var obj = object_.GetObject();

		var coroutine = obj.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, MaterialItemData, bool>(
			SetMaterialIconCoroutine, obj.transform, material, isInteractable_));
	}

	/// <summary>
	/// アイテムアイコンのセットアップ
	/// </summary>
	private void SetItemIcon(UnityEngine.RectTransform posIcon, string iconName)
	{
		// Item and present icons share one prefab and differ only in their coroutine. Unlike the
		// typed setups, these check no data type before building.
		var imageManager = Singleton<MenuImageManager>.Instance;
		if (imageManager == null) { return; }

		object_ = new MenuInstantiateObject(posIcon, ItemIconUtility.IconPrefab, "Icon", posIcon.sizeDelta);
		var obj = object_.GetObject();

		var coroutine = obj.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, string>(
			SetItemIconCoroutine, obj.transform, iconName));
	}

	/// <summary>
	/// 贈答品アイテムアイコンのセットアップ
	/// </summary>
	private void SetPresentItemIcon(UnityEngine.RectTransform posIcon, string iconName)
	{
		var imageManager = Singleton<MenuImageManager>.Instance;
		if (imageManager == null) { return; }

		object_ = new MenuInstantiateObject(posIcon, ItemIconUtility.IconPrefab, "Icon", posIcon.sizeDelta);
		var obj = object_.GetObject();

		var coroutine = obj.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, string>(
			SetPresentItemIconCoroutine, obj.transform, iconName));
	}

	/// <summary>
	/// チケットアイコンのセットアップ
	/// </summary>
	private void SetTicketIcon(UnityEngine.RectTransform posIcon, int charaId)
	{
		var imageManager = Singleton<MenuImageManager>.Instance;
		if (imageManager == null) { return; }

		// charaId comes from the ticket master data's iconYaorozuId_.
		object_ = new MenuInstantiateObject(posIcon, WarTicketIconUtility.IconPrefab, "Icon", posIcon.sizeDelta);
		var obj = object_.GetObject();

		var coroutine = obj.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, int>(
			SetTicketIconCoroutine, obj.transform, charaId));
	}

	/// <summary>
	/// アシストキャラクターアイコンのセットアップ
	/// </summary>
	private void SetAssistCharacterIcon(UnityEngine.RectTransform posIcon)
	{
		// Uses the same guard pattern as the other typed setups: wrong data type or no manager
		// means no icon.
		var material = (data_ as AssistCharacterItemData);
		if (material == null) { return; }

		var imageManager = Singleton<MenuImageManager>.Instance;
		if (imageManager == null) { return; }

		object_ = new MenuInstantiateObject(posIcon, AssistCharacterIconUtility.IconPrefab, "Icon", posIcon.sizeDelta);
		var obj = object_.GetObject();

		var coroutine = obj.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<UnityEngine.Transform, AssistCharacterItemData, bool>(
			SetAssistCharacterIconCoroutine, obj.transform, material, isInteractable_));
	}
}
