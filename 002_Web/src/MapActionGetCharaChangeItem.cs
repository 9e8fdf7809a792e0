/*
 * Plays the performance where a character icon turns into an item. Setup moves the selected icon
 * into the "before" slot and prepares the converted item's icon, data and message. ChangeItem
 * either plays Before then Change, or jumps straight to After when a skip was requested. Once the
 * After state is reached it fills the shared texts and waits for the animation to end. IsChanged
 * reports whether the change has been triggered.
 */
using System.Collections;
using TMPro;
using UnityEngine;

// キャラ→アイテム変換
public class MapActionGetCharaChangeItem : MapActionGetCharaPerform
{
	public class ChangeItemData
	{
		public readonly Web.ItemInfo itemInfo_;
		public readonly ItemData itemData_;
		public ChangeItemData(Web.ItemInfo itemInfo, ItemData itemData)
		{
			this.itemInfo_ = itemInfo;
			this.itemData_ = itemData;
		}
	}

	private Transform posIconBefore_;
	private Transform posIconAfter_;
	private ItemIcon changeIcon_ = new ItemIcon();

	private ChangeItemData itemData_ = null;
	private string itemMsg_;
	private TextMeshProUGUI itemNameText_ = null;
	private TextMeshProUGUI itemNumText_ = null;
	private TextMeshProUGUI itemMsgText_ = null;

	private bool isSkip_ = false;
	private bool isChanged_ = false;

	public bool IsChanged { get { return isChanged_; } }
	public ChangeItemData ChangeAfterItemData { get { return itemData_; } }

	public void Initialize(Transform parent, TextMeshProUGUI itemNameText, TextMeshProUGUI itemNumText, TextMeshProUGUI itemMsgText)
	{
		// Looks up the "CharaItemChange" root under the parent. The base class caches that root
		// and its Animator for the trigger and state calls.
		var root = Initialize(parent, "CharaItemChange");
		posIconBefore_ = root.Find("PosCharaIcon");
		posIconAfter_ = root.Find("PosItemIcon");
		changeIcon_.Initialize(posIconAfter_);
		itemNameText_ = itemNameText;
		itemNumText_ = itemNumText;
		itemMsgText_ = itemMsgText;

		itemData_ = null;
		itemMsg_ = string.Empty;
		isChanged_ = false;
		isSkip_ = false;
	}

	public override IEnumerator ChangeItem()
	{
		isChanged_ = false;
		SetActive(true);
		// A skip request is used by a single run and then cleared.
		if (isSkip_)
		{
			SetAnimateTrigger("After");
			isSkip_ = false;
		}
		else
		{
			SetAnimateTrigger("Before");
			// The realtime wait holds the "Before" pose for two seconds regardless of timeScale.
			yield return new WaitForSecondsRealtime(2.0f);
			SetAnimateTrigger("Change");
			AudioManager.PlaySe(Se.SSoul);
		}

		// Set as soon as the change is triggered, before the After state is reached.
		isChanged_ = true;

		if (!GetAnimateState(0).IsName("After"))
		{
			yield return new WaitUntil(()=> GetAnimateState(0).IsName("After"));
		}

		// The texts are written only once the After state plays, so the old values stay visible
		// during the change.
		itemNameText_.text = itemData_.itemData_.Name;
		// Only the magnitude is shown; the sign chooses the message in Setup. For example, -3
		// shows "3" with the release message.
		itemNumText_.text = Mathf.Abs(itemData_.itemInfo_.item_num).ToString();
		itemMsgText_.text = itemMsg_;

		if(GetAnimateState(0).normalizedTime < 1.0f)
		{
			yield return new WaitWhile(()=> GetAnimateState(0).normalizedTime < 1.0f);
		}
	}

	public void Setup(ItemIcon itemIcon, Web.ItemInfo itemInfo)
	{
		itemIcon.LastSelectIcon.transform.SetParent(posIconBefore_);
		isChanged_ = false;
		// If the item can't be loaded, the converted data and message from any earlier Setup are
		// left as they were.
		var data = ItemData.LoadItem(itemInfo.ItemType, itemInfo.item_id);
		if (data != null)
		{
			changeIcon_.SetItem(itemInfo.ItemType, data);
			itemData_ = new ChangeItemData(itemInfo, data);
			string key = itemInfo.item_num >= 0 ? "MapDialogItemGet" : "MapDialogItemRelease";
			itemMsg_ = MixedTextMasterData.GetValue(key);
		}
	}

	public void SetSkipChange()
	{
		isSkip_ = true;
	}
}
