/*
 * Treasure box unlock part whose condition is holding enough of one map item. SetUp copies the
 * player's current count of that item into the action's local variable, which the base
 * GetCurrentNum reads. It then shows the item icon, the item name and the required count, and
 * calls Update to refresh completion and the current-count text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapActionTreasureBoxItemParts : MapActionTreasureBoxUnlockParts
{
	CachedComponentFinder<Transform> cachedRoot_ = new CachedComponentFinder<Transform>("MultiOpenCollectItem");
	CachedComponentFinder<TextMeshProUGUI> cachedItemNameText_ = new CachedComponentFinder<TextMeshProUGUI>("TextSpace/TextLabel");
	CachedComponentFinder<TextMeshProUGUI> cachedNumText_ = new CachedComponentFinder<TextMeshProUGUI>("TextSpace/Layout/NumberLack");
	CachedComponentFinder<TextMeshProUGUI> cachedUnlockNumText_ = new CachedComponentFinder<TextMeshProUGUI>("TextSpace/Layout/Max");
	CachedComponentFinder<Transform> cachedIconPos_ = new CachedComponentFinder<Transform>("PosItemIcon");

	/// <summary>
	/// The icon is bound to IconPos in the constructor, so Root must already resolve at that point.
	/// </summary>
	ItemIcon itemIcon_ = new ItemIcon();

	//=====================================================================
	public MapActionTreasureBoxItemParts(Transform parent) : base(parent) 
	{
		this.itemIcon_.Initialize(this.IconPos);
	}

	protected override Transform Root
	{
		get { return cachedRoot_.GetComponent(this.parent_); }
	}

	TextMeshProUGUI CurrentItemNameText
	{
		get { return cachedItemNameText_.GetComponent(this.Root); }
	}

	protected override TextMeshProUGUI CurrentNumText
	{
		get { return cachedNumText_.GetComponent(this.Root); }
	}

	TextMeshProUGUI UnlockNumText
	{
		get { return cachedUnlockNumText_.GetComponent(this.Root); }
	}

	Transform IconPos
	{
		get { return cachedIconPos_.GetComponent(this.Root); }
	}

	//=====================================================================
	public override void SetUp(MapActionMultiTreasureBoxMasterData masterData, MapAction action)
	{
		base.SetUp(masterData, action);
	
		if(this.GameData != null)
		{
			var itemData = this.GameData.GetMapItem(masterData.unlockId_);
			// Owning no record of the item counts as holding zero.
			var num = itemData != null ? itemData.Num : 0;
			// Stored under the shared key so that base GetCurrentNum reads this count.
			this.LocalVariable.Variables.SetValue(
				MapActionTreasureBoxUnlockParts.multiTreasureBoxUnlockNumId_, num, true);

			var item = ItemData.LoadItem(ItemType.MapItem, masterData.unlockId_);
			if( item != null )
			{
				this.itemIcon_.SetItem(ItemType.MapItem, item);
				this.CurrentItemNameText.text = item.Name;
			}
		}
		// The required count comes from master data whether or not game data exists.
		this.UnlockNumText.text = masterData.unlockNum_.ToString();

		// Update depends on the master data and action that base.SetUp has just stored.
		this.Update();
	}
}
