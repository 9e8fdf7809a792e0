/*
 * Wraps one gift slot of the multi-pull ring by instantiating a MenuGachaGiftExisting card under
 * the given RectTransform. For a Yaorozu that is not new, it also attaches a badge built by the
 * shared ResultGetCharaChangeItem. The badge stays hidden until UpdateCoroutine has played the
 * card's change animation. Position, icon interactivity and detail state are passed through to the
 * card.
 */
using System.Collections;
using UnityEngine;

public class MenuGachaAdventMultiComponentFactor
{
    //==================================================================================================================
    // variable:
    //==================================================================================================================
    GameObject object_;
	RectTransform rt_;
	bool isNew_;
	MenuGachaGift gift_;
	MenuGachaGiftExisting giftExist_;
    readonly ResultGetCharaChangeItem changeItem_;

	//==================================================================================================================
	// property:
	//==================================================================================================================
	public bool IsNew { get { return isNew_; } }
	public MenuGachaGift Gift { get { return gift_; } }

	//==================================================================================================================
	// function:
	//==================================================================================================================
	public MenuGachaAdventMultiComponentFactor(MenuGachaGift gift, RectTransform rt, ResultGetCharaChangeItem changeItem, int count, GameObject detailRootObject)
	{
		isNew_ = false;
		gift_ = gift;
		// Gifts without Yaorozu data are treated as not new.
		var yaorozu = gift_.Data< Web.Reward.Yaorozu >();
        if(yaorozu != null)
		{
			isNew_ = yaorozu.is_new;
		}

		rt_ = rt;
		giftExist_ = new MenuGachaGiftExisting(rt_, detailRootObject);
		giftExist_.Initialize(gift_);

		changeItem_ = changeItem;
		object_ = null;

		Transform posCombineLogo = giftExist_.Object.transform.Find("PosCombineLogo");
		// The combine-logo anchor is shown only for characters that are not new, and the badge is
		// parented to it.
		posCombineLogo.gameObject.SetActive(!isNew_);

        // When isNew_ is false but the gift had no Yaorozu data, no badge is created.
        if  ( !isNew_ && yaorozu != null ){
			DropItemData dropData = new DropItemData((ItemType)yaorozu.Type, yaorozu.MasterID, yaorozu.Num,yaorozu.yaorozu_stock_num,yaorozu.yaorozu_exp,yaorozu.convert_item);

            // アイテム変換するかしないか
            if  ( yaorozu.IsConvertItem ){
				// Converted duplicates get a change-item badge whose callback swaps the card icon;
				// otherwise a grow-limit badge is attached.
				object_ = changeItem_.SetChangeItem(posCombineLogo, dropData, ChangeItemAction);
            }
            else {
				object_ = changeItem_.SetGrowLimit(posCombineLogo, dropData);
			}
        }

		if(object_ != null)
		{
			// Hidden until the reveal in UpdateCoroutine, so the badge does not appear before the
			// card turns over.
			object_.SetActive(false);
		}


	}

	//------------------------------------------------------------------------------------------------------------------
	// function public:
	//------------------------------------------------------------------------------------------------------------------
	public IEnumerator UpdateCoroutine()
	{
		// Waits for the card's rarity image to load and its animator to reach the After state.
		yield return giftExist_.Start();

		if(object_ != null)
		{
			object_.SetActive(true);
		}
	}

	public void SetPosition(Vector3 position)
	{
		rt_.localPosition = position;
	}

	//------------------------------------------------------------------------------------------------------------------
	// function private:
	//------------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// 変換アイコンの置き換え
	/// </summary>
	private void ChangeItemAction(MapActionGetCharaChangeItem.ChangeItemData param)
    {
		// Called back by the change-item badge with the converted item, replacing the icon shown
		// on the card.
		giftExist_.Item.Setup(param.itemInfo_, param.itemData_);
	}

	public void SetBlockRaycastPosItemIcon(bool isTrue)
    {
		// Only new characters have their PosItemIcon raycast setting changed; for others this does
		// nothing.
		if(!IsNew) { return; }

		CanvasGroup cg = giftExist_.Object.transform.Find("PosItemIcon").GetComponent<CanvasGroup>();
		// A missing CanvasGroup is skipped instead of throwing.
		if (cg != null) { cg.blocksRaycasts = isTrue; }
	}

	public void SetInteractableItemIcon(bool isActive)
    {
		giftExist_.Item.SetInteractable(isActive);
	}

	public bool IsShowYaorozuDetail()
    {
		return giftExist_.IsShowYaorozuDetail;
	}
}
