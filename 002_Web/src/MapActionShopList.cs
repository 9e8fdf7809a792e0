/*
 * Fills a scrolling shop list with one row per shop-table entry of a shop master, plays the list
 * in, waits for the cancel button, and then plays the list out. Rows are pooled per item kind.
 * ShowItemData hides every existing row first, and GetOrAddShopItem then reuses a hidden row or
 * creates a new one under the content transform, so rows built on an earlier opening are reused.
 * Each purchase reaches the caller's onFinished through the callback handed to that row's SetUp.
 * During the tutorial the cancel button stays locked until a purchase happens or nothing can be
 * bought.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine.UI;

public class MapActionShopList
{
	/// <summary>
	/// Root of the list UI; every cached lookup below resolves its path relative to it.
	/// </summary>
	UnityEngine.Transform transform_		= null;
	MapActionShopBuyDialog	dialog_			= null;

	readonly CachedComponentFinder<UnityEngine.Animator> cachedAnimator_ =
		new CachedComponentFinder<UnityEngine.Animator>(string.Empty);
	readonly CachedComponentFinder<UnityEngine.Transform> cachedItemList_ =
		new CachedComponentFinder<UnityEngine.Transform>("ContentSpace/ScrollView/Viewport/Content");
	readonly CachedComponentFinder<ExButton> cachedCancelButton_ =
		new CachedComponentFinder<ExButton>("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnCancel");

	/// <summary>
	/// Row pools, one per row type; a row counts as free for reuse while it is inactive.
	/// </summary>
	readonly List<MapActionShopCommonItem> shopCommonItemList_ = new List<MapActionShopCommonItem>();
	readonly List<MapActionShopEquipItem> shopEquipItemList_	= new List<MapActionShopEquipItem>();

	//=============================================================
	public MapActionShopList(
		UnityEngine.Transform transform,
		MapActionShopBuyDialog dialog)
	{
		this.transform_	= transform;
		this.dialog_	= dialog;

		CancelButton.SetButtonSE(ExButton.SEType.Cancel);

		// The list stays hidden until ShowItemData plays its "In" animation.
		this.Animator.gameObject.SetActive(false);
	}

	UnityEngine.Animator Animator
	{
		get { return cachedAnimator_.GetComponent(this.transform_); }
	}

	UnityEngine.Transform ItemList
	{
		get { return cachedItemList_.GetComponent(this.transform_); }
	}

	ExButton CancelButton
	{
		get { return cachedCancelButton_.GetComponent(this.transform_); }
	}

	QuestGameData GameData
	{
		get
		{
			return MapBody.IsValid ? MapBody.Instance.GameData : null;
		}
	}

	//=============================================================
	public IEnumerator ShowItemData(
		MapActionShopMasterData master,
		System.Action<MapActionShopBuyDialog.BuyInfo> onFinished)
	{
		// Price multiplier passed to every row; it is 1 when there is no map game data, so prices
		// stay unchanged.
		var priceCoef = this.GameData == null ? 1f : this.GameData.AbilityController.GetChangeFeeOddsRate();

		var shopTableList = this.CreateShopTableList(master);

		// Hiding every pooled row clears rows from a previous opening and marks them all free for
		// GetOrAddShopItem.
		foreach(MapActionShopCommonItem item in shopCommonItemList_)
		{
			item.SetActive(false);
		}
		foreach(MapActionShopEquipItem item in shopEquipItemList_)
		{
			item.SetActive(false);
		}

		//[TUTO]チュートリアル中はボタンの判定制御
		if (MapTutorialManager.IsTutorial)
		{
			BeforeTutorialSetting ();
		}

		// Becomes true once any shown row is buyable. When nothing is buyable the purchase
		// callback can never run, so the check below releases the tutorial lock instead.
		var itemAvaiable = false;
		for(int i=0; i<shopTableList.Count; i++)
		{
			var shopTable = shopTableList[i];

			var itemData = new MapShopItemData(master, shopTable);
			if(itemData == null)							{continue;}

			var item = this.GetOrAddShopItem(itemData.Type);

			item.SetActive(true);
			// Moving each row to the end keeps the display order equal to shopTableList order,
			// even when pooled rows come back in a different order.
			item.SetAsLastSibling();
			item.SetUp(itemData, priceCoef, info =>
			{
				if(MapTutorialManager.IsTutorial)
				{
					this.AfterTutorialSetting();
				}

				onFinished(info);
			});

			itemAvaiable |= item.Buyable;
		}

		if(MapTutorialManager.IsTutorial && !itemAvaiable)
		{
			this.AfterTutorialSetting();
		}


		this.Animator.gameObject.SetActive(true);
		yield return this.Animator.PlayUpdate("In");
		// Blocks the coroutine until the first click on the cancel button; buying an item does not
		// close the list by itself.
		yield return this.CancelButton.OnClickAsObservable().FirstOrDefault().StartAsCoroutine();
		yield return this.Animator.PlayUpdate("Out");
		this.Animator.gameObject.SetActive(false);
	}
	//---------------------------------------------------------------------------
	//[TUTO]チュートリアル用　キャンセルボタンの押下許可
	public void TutorialSetCancelButtonActive(bool enable)
	{
		this.CancelButton.interactable = enable;
	}

	//=============================================================
	List<ShopTableMasterData> CreateShopTableList(MapActionShopMasterData master)
	{
		var list = new List<ShopTableMasterData>();

		// Entries are joined in shopTableIds_ order, then in LoadAll order within each table; a
		// table id listed twice gives duplicate rows.
		foreach(var tableId in master.shopTableIds_)
		{
			foreach(var data in ShopTableMasterData.LoadAll(tableId))
			{
				list.Add(data);
			}
		}

		return list;
	}

	MapActionShopItem GetOrAddShopItem(ItemType type)
	{
		MapActionShopItem item = null;

		// Equip items have their own row type and pool; every other item type shares the common
		// pool.
		if(type == ItemType.Equip)
		{
			// Reuses the first inactive row; a new row is created and added to the pool only when
			// none is free.
			item = this.shopEquipItemList_.FirstOrDefault(i => !i.IsActive());
			if(item != null){return item;}

			var equipItem = new MapActionShopEquipItem(this.ItemList, this.dialog_);
			this.shopEquipItemList_.Add(equipItem);
			item = equipItem;
		}
		else
		{
			item = this.shopCommonItemList_.FirstOrDefault(i => !i.IsActive());
			if(item != null){return item;}

			var commonItem = new MapActionShopCommonItem(this.ItemList, this.dialog_);
			this.shopCommonItemList_.Add(commonItem);
			item = commonItem;
		}

		return item;
	}

	//[TUTO]　キャンセルボタンを無効にする
	void BeforeTutorialSetting()
	{
		this.CancelButton.interactable = false;
	}
	//[TUTO]　キャンセルボタンを有効にする
	void AfterTutorialSetting()
	{
		this.CancelButton.interactable = true;
	}
}
