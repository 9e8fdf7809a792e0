/*
 * OK dialog for one received item. It activates its animator, loads the item record for the type
 * and id, writes the name, count and icon into child components found by path, then waits for open
 * and a tap to close.
 */
using System.Collections;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GraceGetItemDialog : OKDialog
{
	const string btnPath_ = "DialogGetItem/BtnPlate/";

	/// <summary>
	/// These paths resolve inside the prefab that CreateAnimator instantiates under this transform.
	/// </summary>
	CachedComponentFinder<TextMeshProUGUI> cachedItemName_ =
		new CachedComponentFinder<TextMeshProUGUI>("DialogGetItem/BtnPlate/Normal/ItemSpace/ItemGroup/TextName");

	CachedComponentFinder<TextMeshProUGUI> cachedItemNum_ =
		new CachedComponentFinder<TextMeshProUGUI>("DialogGetItem/BtnPlate/Normal/ItemSpace/ItemGroup/TextCount");

	CachedComponentFinder<Image> cachedItemIcon_ =
		new CachedComponentFinder<Image>("DialogGetItem/BtnPlate/Normal/ItemSpace/ItemImage");

	TextMeshProUGUI ItemName { get { return cachedItemName_.GetComponent(transform); } }
	TextMeshProUGUI ItemNum { get { return cachedItemNum_.GetComponent(transform); } }
	Image ItemIcon { get { return cachedItemIcon_.GetComponent(transform); } }

	protected override Animator CreateAnimator()
	{
		return ResourceLoader.LoadAndInstantiate<Animator>("UI/Grace/DialogGetItem", ResourceLoader.DataFolder.Root, transform);
	}

	protected override void OnCreateAnimator()
	{
		base.OnCreateAnimator();
	}

	public IEnumerator WaitForGetItemAnimation(Web.ItemInfo itemInfo)
	{
		SetAnimatorActive(true);
		ItemData item = ItemData.LoadItem(itemInfo.ItemType, itemInfo.item_id);
		string name = item.N(i => i.Name);
		ItemName.text = name;
		// The count is shown as a plain integer.
		ItemNum.text = itemInfo.item_num.ToString();
		ItemIcon.sprite = item.N(i => i.Icon);
		// Unlike the grace dialog, the animator is left active after closing, so the caller can
		// run it again for the next item.
		yield return WaitForOpen2CloseByTap(0.5f);
	}

	[Conditional("TL_DEBUG")]
	static void SET_DEBUG_ITEM_NAME(ref string name, Web.ItemInfo itemInfo)
	{
		if(name == null)
		{
			name = "item {0}/{1} not found".Formats(itemInfo.ItemType, itemInfo.item_id);
		}
	}
}
