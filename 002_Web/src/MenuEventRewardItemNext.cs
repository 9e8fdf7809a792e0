/*
 * Base item-style reward plate. Initialize builds a gift item icon and name. For Yaorozu and
 * assist character rewards it also makes the icon a button that opens a detail window through
 * MenuManager. The wait for that window runs as a coroutine on the MenuRoot singleton, and
 * isShowDetail_ blocks a second window from this plate until that coroutine clears it. Other item
 * types get a non-interactive icon.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

// ビクトリーリワードの報酬表記
public class MenuEventRewardItemNext : MenuEventRewardPlateBase
{
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Event/NextRewardItem");

	// member
	private MenuGiftItem giftItem_;		// プレゼントアイテム
	/// <summary>
	/// Set when a detail window opens and cleared by its coroutine; while it is set, further button
	/// presses return at once.
	/// </summary>
	private bool isShowDetail_;			// 詳細ウインドウ表示フラグ

	public MenuEventRewardItemNext(Transform parent, MenuEventRewardPlateInfo info)
		: base(parent, info)
	{
		isShowDetail_ = false;
	}

	protected override GameObject OriginalObject { get { return cacheObj_.I; } }

	public override void Initialize()
	{
		base.Initialize();

		// giftItem
		giftItem_ = new MenuGiftItem(Root.Find("PosIcon"));

		// 詳細を表示するアイテムかどうか
		switch (ItemInfo.Type)
		{
		case ItemType.Yaorozu:
			// 八百万
			giftItem_.SetInteractable(true);
			giftItem_.SetButtonAction(CreateDetail);
			break;
		case ItemType.AssistCharacter:
			// アシスト
			giftItem_.SetInteractable(true);
			giftItem_.SetButtonAction(CreateAssistDetail);
			break;

		default:
			// 詳細関連アイテムでないのでボタン無効
			giftItem_.SetInteractable(false);
			break;
		}

		// アイテムをセットアップ
		giftItem_.Setup(ItemInfo);

		// 名前 (イベント報酬では名前以外で常に 0 の値を持つので個数は表示しない)
		TextMeshProUGUI nameText = Root.Find("Name").GetComponent<TextMeshProUGUI>();
		nameText.text = giftItem_.Data.Name;
	}

	// Yaorozu詳細の作成
	private void CreateDetail()
	{
		// Returns before the flag is set when the data is not Yaorozu data, so a mismatched item
		// never locks the button.
		YaorozuItemData itemData = giftItem_.Data as YaorozuItemData;
		if (itemData == null)
		{
			return;
		}
		// すでにウインドウ起動中の場合は除外
		if (isShowDetail_)
		{
			return;
		}
		isShowDetail_ = true;

		// ヤオヨロズのデータを作る
		MenuCharacterData chrData = new MenuCharacterData(new YaorozuData(itemData.MasterData, null), -1);

		// 詳細の表示
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
		detail.Initialize(MenuYaorozuDetail.Mode.Simple);
		detail.SetYaorozuData(chrData);

		//詳細の表示待ち
		SingletonBehaviour<MenuRoot>.Instance.StartCoroutine(YaorozuDetailCoroutine());
	}

	// 八百万詳細ウインドウコルーチン
	private IEnumerator YaorozuDetailCoroutine()
	{
		// The coroutine reads the detail back from MenuManager instead of taking it as an
		// argument, so it uses the window that CreateYaorozuDetail left there.
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;

		detail.SetActive(true);

		yield return new WaitUntil(() => {return detail.IsBack;});
		// Clears the back flag that ended the wait, then hides the window and releases
		// isShowDetail_.
		detail.ClearBackFlag();

		detail.SetActive(false);


		// ウインドウ表示フラグ解除
		isShowDetail_ = false;

		yield return null;
	}

	// アシスト詳細の作成
	private void CreateAssistDetail()
	{
		AssistCharacterItemData itemData = giftItem_.Data as AssistCharacterItemData;
		if (itemData == null)
		{
			return;
		}
		// すでにウインドウ起動中の場合は除外
		if (isShowDetail_)
		{
			return;
		}
		isShowDetail_ = true;

		// アシストのデータを作成
		MenuAssistCharacterData chrData = new MenuAssistCharacterData(AssistCharacterData.Load(itemData.MasterId), -1);

		// 詳細の表示
		MenuAssistCharacterDetail detail = SingletonBehaviour<MenuManager>.Instance.CreateAssistDetail();
		detail.Initialize();
		detail.SetAssistCharacterData(chrData);

		//詳細の表示待ち
		SingletonBehaviour<MenuRoot>.Instance.StartCoroutine(AssistDetailCoroutine(detail));
	}

	// アシスト詳細ウインドウコルーチン
	private IEnumerator AssistDetailCoroutine(MenuAssistCharacterDetail detail)
	{
		detail.SetActive(true);

		// Waits only until the detail's game object is active, then releases the flag; it does not
		// wait for the window to close.
		yield return new WaitUntil(() => {return detail.gameObject.activeSelf;});

		// ウインドウ表示フラグ解除
		isShowDetail_ = false;

		yield return null;
	}
}
