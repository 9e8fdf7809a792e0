/*
 * Beginner pack purchase page. The constructor instantiates the cached prefab and sets up the
 * in/out animator and milestone title. It fills the pack name and price from the first purchasing
 * master entry with remaining stock, then wires the caution and purchase buttons. MenuShopPurchase
 * carries out the purchase itself, while the fades toggle the milestone and wait on animator
 * states.
 */
using starling;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//! 初心者パック購入画面クラス
public class MenuShopBeginnersPack : MenuShopBase
{
	//! アニメータ
	private MenuInOutAnimator animator_;

	//! レイアウトルート
	private Transform layoutRoot_ = null;

	//! マイルストーン
	private MenuMilestone milestone_ = null;

	//! 購入
	private MenuShopPurchase purchase_ = null;

	//! キャッシュ
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Shop/ShopBeginnerPack");

	//! リソースからデータマスターを取得
	private PurchasingMasterData productsData_ = null;

	//! コンストラクタ
	public MenuShopBeginnersPack(Transform parent, System.Action action, string[] products, bool isRegistered)
		:base(parent)
	{
		// パック表示
		Create(cacheObj_.I, "ShopBeginnerPack");

		// Root exists only after Create, so the animator and the milestone are set up after it.
		animator_ = new MenuInOutAnimator(Root.gameObject.GetComponent<Animator>());
		milestone_ = new MenuMilestone(parent, Root.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleBeginnerPack");

		// Pack labels, buttons and the description text are all looked up under this list layout
		// node.
		layoutRoot_ = Root.Find("List/Scroll View/Viewport/ListLayout");


		//! 購入関数
		purchase_ = new MenuShopPurchase(Root, isRegistered, false);

		// 説明文テキスト設定
		string descr = MixedTextMasterData.GetValue("MenuBeginnerPackDescription");

		//! 商品名と価格
		productsData_ = GetPurchasingMasterData();
		// If no entry has stock left, the name and price labels keep their prefab text, and
		// PurchaseCallback does nothing.
		if (productsData_ != null)
		{
			// パック表示
			// 商品名
			var textGems = layoutRoot_.Find("Pack/TextLabel").GetComponent<TextMeshProUGUI>();

			// 値段
			var textPrice = layoutRoot_.Find("Pack/Price/TexCount").GetComponent<TextMeshProUGUI>();

			// 商品名と価格を表示
			textGems.text = productsData_.name_;
			// The price is shown as the plain ToString of productPrice_, with no added formatting.
			textPrice.text = productsData_.productPrice_.ToString();
		}
		

		// 注意事項
		var cautionBtn = layoutRoot_.Find("BtnCaution").GetComponent<Button>();
		cautionBtn.onClick.AddListener(CautionCallback);

		// パック購入
		var purchaseBtn = layoutRoot_.Find("BtnPurchase").GetComponent<ExButton>();
		purchaseBtn.onClick.AddListener(PurchaseCallback);

		// 説明文テキスト
		var textDescr = layoutRoot_.Find("Text").GetComponent<TextMeshProUGUI>();
		textDescr.text = descr;

		// (SINGLE)
		MenuManager.RegisterBackButtonAction(action);
	}

	//! 購入
	private void PurchaseCallback()
	{
		// Without a master entry there is nothing to buy, so the tap is ignored.
		if(productsData_ == null)
		{
			return;
		}

		purchase_.PurchaseCallback(productsData_, true);
	}

	//! 購入ヘルプ画面へ
	private void CautionCallback()
	{
		// 購入中に来たら何もしない
		if(purchase_.IsRunnning)
		{
			return;
		}

		MenuOpenURL.Open(MenuOpenURL.Url.PurchaceHelp);
	}

	// 自作FadeIn
	public override IEnumerator FadeIn()
	{
		milestone_.SetActive(true);

		animator_.In();

		// WaitWhile keeps yielding until layer 0 of the animator is in the "Show" state, so the
		// coroutine ends only once the in-animation has reached it.
		yield return new WaitWhile(() => { return !animator_.IsName(0, "Show"); });
	}

	public override IEnumerator FadeOut()
	{
		milestone_.SetActive(false);

		animator_.Out();

		// Likewise, this waits until layer 0 reaches "Hide" before the fade-out counts as done.
		yield return new WaitWhile(() => { return !animator_.IsName(0, "Hide"); });
	}

	/// <summary>
	/// リソースからデータマスター取得
	/// </summary>
	public static PurchasingMasterData GetPurchasingMasterData()
	{
		// 初心者パックは残数があるマスターデータ
		PurchasingMasterDataBundle purchasingmaster
			= ResourceLoader.Load<PurchasingMasterDataBundle>(
				"Purchase/Purchasing/Purchasing",
				ResourceLoader.DataFolder.Root
				);

		// 残数(limit_)がプラスのもの
		var found = purchasingmaster.values_.Find(data => data.limit_ > 0);

		// List.Find returns the first entry whose limit_ is above zero, or null if there is none.
		// For example, limits 0, 0, 3 select the third entry.
		return found;
	}
}
