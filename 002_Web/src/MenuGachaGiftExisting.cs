/*
 * Displays an already-known gift in the multi-pull ring as a GachaGetMulti prefab with the
 * character or item icon and a rarity icon loaded by name. Initialize must come before Start. It
 * sets up the icon, starts loading the rarity sprite and triggers the Before state. Start waits
 * for that sprite, triggers Change and waits for After. Tapping the icon of an owned Yaorozu opens
 * its detail view, one at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using starling;

public class MenuGachaGiftExisting : IMenuGachaGift
{
	//==================================================================================================================
	// variable:
	//==================================================================================================================
	GameObject object_;
	Animator animator_;
	MenuGiftItem item_;
	GameObject detailRootObject_;
	Image icon_;

	CachedGameObject cacheMulti_ = new CachedGameObject("UI/Gacha/GachaPerformance/GachaGetMulti");

	MenuImageHolderData holdData_;

	//==================================================================================================================
	// property:
	//==================================================================================================================
	public GameObject Object { get { return object_; } }
	public MenuGiftItem Item { get { return item_; } }
	public bool IsChanged { get; private set; }
	public bool IsShowYaorozuDetail { get; private set; }

	//==================================================================================================================
	// function:
	//==================================================================================================================
	public MenuGachaGiftExisting(Transform parent, GameObject detailRootObject)
	{
		object_ = MenuInstantiateObject.Instantiate(parent, cacheMulti_.I, "GachaGetMulti");
		animator_ = object_.GetComponent< Animator >();

		Transform item = object_.transform.Find("PosCharaIcon");
		item_ = new MenuGiftItem(item);
		detailRootObject_ = detailRootObject;
		icon_ = object_.transform.Find("PosItemIcon/SpilitsType").GetComponent<Image>();
		holdData_ = null;

		IsChanged = false;
		IsShowYaorozuDetail = false;
	}

	//------------------------------------------------------------------------------------------------------------------
	// function public:
	//------------------------------------------------------------------------------------------------------------------
	public void Initialize(MenuGachaGift gift)
	{
		MenuGiftItem.ItemInfo data = new MenuGiftItem.ItemInfo(gift.Type, gift.Id, gift.Num);

		// A fresh holder means the wait in Start never reads null. The lambda rereads the field,
		// so it later sees the holder IconSetCoroutine assigns.
		holdData_ = new MenuImageHolderData();

		item_.SetInteractable(true);
		item_.SetButtonAction(ShowYaorozuDetail);
		item_.Setup(data);
		SetupRarityIcon(data , item_.Data);

		IsChanged = false;
		IsShowYaorozuDetail = false;

		animator_.SetTrigger("Before");
	}

	public IEnumerator Start()
	{
		yield return new WaitUntil(() => holdData_.IsSetImage);

		animator_.SetTrigger("Change");
		AudioManager.PlaySe("SSoul");

		// IsChanged turns true only once the animator has reached After on layer 0.
		yield return new WaitUntil(() => animator_.GetCurrentAnimatorStateInfo(0).IsName("After"));
		IsChanged = true;
	}

	//------------------------------------------------------------------------------------------------------------------
	// function private:
	//------------------------------------------------------------------------------------------------------------------

	/// <summary>
	/// アイコン設定
	/// </summary>
	private void SetupRarityIcon(MenuGiftItem.ItemInfo info , ItemData data)
    {
		var iconName = string.Empty;

		// Builds the icon name from type and rarity. For example, a Yaorozu of SR rarity gives
		// Soul02 and another item of UR rarity gives Box03; any other rarity ends in 00.
		switch (info.Type)
		{
			case ItemType.Yaorozu: iconName += "Soul";  break;
			default: iconName += "Box";  break;
		}

		switch (data.Rarity)
        {
			case RarityValue.Type.UR: iconName += "03"; break;
			case RarityValue.Type.SR: iconName += "02"; break;
			case RarityValue.Type.R: iconName += "01"; break;
			default: iconName += "00"; break;
		}

		// The load runs on a coroutine component added to the card's object.
		var comp = object_.AddComponent< MenuCoroutineComponent >();
		comp.SetCoroutine(new MenuCoroutineFunc< string >(IconSetCoroutine , iconName));
	}

	IEnumerator IconSetCoroutine(string iconName)
	{
		holdData_ = Singleton<MenuImageManager>.Instance.GetIconConsumableItem(iconName ,MenuImageLoadType.Sync);

		// If the image is not ready yet, waits for it before assigning the sprite.
		if (!holdData_.IsSetImage)
		{
			yield return new WaitUntil(() => (holdData_.IsSetImage));
		}

		icon_.sprite = holdData_.Image;
	}

	void ShowYaorozuDetail()
	{
		// Ignored when there is no detail root, the item is not a Yaorozu, the user does not own
		// it, or a detail is already open.
		if(detailRootObject_ == null) { return; }

		MenuGiftItem.ItemInfo info = item_.Info;
		if(info.Type != ItemType.Yaorozu) { return; }

		MenuCharacterData characterData = LoadUserData.User.YaorozuList.GetItemOrDefault(info.Id);
		if(characterData == null) { return; }

		if(IsShowYaorozuDetail) { return; }
		// Set before the coroutine starts, so a second tap in the same frame is ignored.
		IsShowYaorozuDetail = true;

		MenuCoroutineComponent comp = object_.AddComponent<MenuCoroutineComponent>();
		comp.SetCoroutine(new MenuCoroutineFunc< Transform, MenuCharacterData >(ShowYaorozuDetailCoroutine, detailRootObject_.transform, characterData));
	}

	IEnumerator ShowYaorozuDetailCoroutine(Transform trans, MenuCharacterData data)
	{
		IsShowYaorozuDetail = true;
		yield return GetNewCharacter.GetNewShowDetail(trans, data);
        // One extra frame passes after the detail coroutine returns before the flag clears.
        yield return null;
		IsShowYaorozuDetail = false;
	}
}
