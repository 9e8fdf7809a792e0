/*
 * Shop page listing present items sold for spirit balls. The constructor parses each product id
 * and takes the player's held item, or a new zero-count item. It skips ids without master data and
 * adds one row per SalePresentItem cost entry for each item. A click runs a coroutine guarded by
 * isDoOperate_. That coroutine checks for a spirit-ball shortage and then shows a yes/no dialog
 * with the current and resulting counts.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//! プレゼントアイテム売却画面クラス
public class MenuShopPresentItem : MenuShopTableBase
{
	private MenuMilestone milestone_;
	/// <summary>
	/// Set while a click is being handled, so further clicks are ignored. It is cleared once the
	/// click coroutine finishes.
	/// </summary>
	bool isDoOperate_;

	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Shop/UnitExtension");

	public MenuShopPresentItem(Transform parent, string[] products, System.Collections.Generic.List<SpiritBallCostMasterData> costList, System.Action action)
		:base(parent)
	{
		milestone_ = new MenuMilestone(parent, Root.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleShopPresentItem");

		// 設置数分設置
		int num = 0;
		foreach (var itemNo in products)
		{
			int key = 0;
			// Product ids that do not parse as int are skipped. For example, "12" gives key 12,
			// while "abc" is dropped.
			if (!int.TryParse(itemNo, out key))
			{
				continue;
			}

			// An item the player does not hold gets a new entry with count 0, so it can still be
			// listed.
			MenuPresentItemData itemData = LoadUserData.User.PresentItemList.GetItemOrDefault(key);
			if (itemData == null)
			{
				itemData = new MenuPresentItemData(key, 0);
			}

			// Ids without master data are skipped, because a row needs the master name.
			if (itemData.MasterData == null)
			{
				continue;
			}

			// Every SalePresentItem cost entry yields one row for this item. For example, 2 valid
			// items and 3 such entries make num 6.
			foreach (var cost in costList)
			{
				if (cost.type_ != MenuProperty.NeedSpiritBall.SalePresentItem)
				{
					continue;
				}

				SetProducts(itemData, cost);
				++num;
			}
		}

		// The layout is sized to the total row count across all items.
		SetupLayoutSize(num);

		MenuManager.RegisterBackButtonAction(action);
	}


	//! 設置
	void SetProducts(MenuPresentItemData itemData, SpiritBallCostMasterData costData)
	{
		// テキスト設定
		TextMeshProUGUI text;

		// The row comes from the cached UI/Shop/UnitExtension prefab under the table layout group,
		// and its first child carries the labels and the button.
		var obj = MenuInstantiateObject.Instantiate(LayoutGrp.transform, cacheObj_.I, "UnitExtension" + costData.id_);
		var phaseChildTrans = obj.transform.GetChild(0);

		// 商品
		text = phaseChildTrans.Find("Normal/Product/TextName").GetComponent<TextMeshProUGUI>();
		text.text = itemData.MasterData.name_;
		text = phaseChildTrans.Find("Normal/Product/TextCount").GetComponent<TextMeshProUGUI>();
		text.text = costData.usageOption_.ToString();

		// 消費
		text = phaseChildTrans.Find("Normal/Consume/TextCount").GetComponent<TextMeshProUGUI>();
		text.text = costData.value_.ToString();

		var extendButton = phaseChildTrans.GetComponent<ExButton>();
		// The closure captures this item and cost pair, so each row acts on its own combination.
		extendButton.onClick.AddListener(() => ClickCallback(itemData, costData));
	}

	//! クリックイベント
	private void ClickCallback(MenuPresentItemData itemData, SpiritBallCostMasterData costData)
	{
		if (isDoOperate_)
		{
			return;
		}

		isDoOperate_ = true;

		// Each accepted click adds a new coroutine component to Root that runs the flow.
		var comp = Root.gameObject.AddComponent<MenuCoroutineComponent>();
		comp.SetCoroutine(new MenuCoroutineFunc<MenuPresentItemData, SpiritBallCostMasterData>(ClickCallbackCoroutine, itemData, costData));
	}

	//! コルーチン：クリックイベント
	private IEnumerator ClickCallbackCoroutine(MenuPresentItemData itemData, SpiritBallCostMasterData masterData)
	{
		isDoOperate_ = true;

		// 男気キャンセルダイアログを表示
		// 指定したキャンセルフラグを受け取る
		var isCancel = false;
		// A true result from CheckShortageSpiritBall stops the flow before the sale dialog.
		isCancel = MenuCommonDialog.CheckShortageSpiritBall(masterData.value_);

		// チェック結果がfalseなら
		if (!isCancel)
		{
			yield return SaleItemCoroutine(itemData, masterData.usageOption_, masterData.value_);
		}

		// This is reached whatever the outcome, so rows accept clicks again afterwards.
		isDoOperate_ = false;
		yield return null;
	}

	//! アイテム売却
	private IEnumerator SaleItemCoroutine(MenuPresentItemData itemData, int saleNum, int needValue)
	{
		var playerData = Singleton<LoadUserData>.Instance.Data.Player;
		int resNo = 0;

		var title = MixedTextMasterData.GetValue("MenuProductSalePresentItem");
		// The format arguments are, in order, the held count, the count after the sale, the
		// spirit-ball cost and the item name. For example, holding 2 with usageOption_ 5 and
		// value_ 30 gives 2, 7, 30.
		var message = string.Format(
			MixedTextMasterData.GetValue("MenuDialogSalePresentItem"), itemData.Count, itemData.Count + saleNum, needValue, itemData.MasterData.name_
			);

		// Waits for the yes/no answer, and the callback writes the chosen number into resNo.
		yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(title, message, (int no) => resNo = no, null, null, null);

		yield return null;
	}


	//自作FadeIn
	public override IEnumerator FadeIn()
	{
		// The milestone is shown before the base table fade-in starts.
		milestone_.SetActive(true);

		yield return base.FadeIn();
	}

	//自作FadeOut
	public override IEnumerator FadeOut()
	{
		// The milestone is hidden first, then the base table fade-out runs.
		milestone_.SetActive(false);

		yield return base.FadeOut();
	}
}
