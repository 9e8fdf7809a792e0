/*
 * Lists the spirit-ball products for sale and runs a purchase, checked with the server first, for
 * the one that is tapped. Start builds the list once: a caution entry, then one button per
 * master-data product whose limit_ is zero or less, each stored by product id. When the dialog
 * opens, a product-list request decides which of those buttons stay visible. A tap asks the server
 * whether that product may be bought, then either shows a refusal message or hands the product to
 * MenuShopPurchase and waits for it to finish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

public class SpiritBallShopDialog : OKDialog
{
	private readonly CachedGameObject cautionButtonPrefab_ = new CachedGameObject("UI/Shop/UnitCaution");
	private readonly CachedGameObject purchaseButtonPrefab_ = new CachedGameObject("UI/Shop/UnitSpiritBall");

	private CachedComponentFinder<Transform> cachedButtonSpace_ = new CachedComponentFinder<Transform>("ShopDialog/Dialog/ContentSpace/ScrollView/Viewport/List");
	private Transform ButtonSpace
	{
		get { return cachedButtonSpace_.GetComponent(transform); }
	}

	/// <summary>
	/// Keyed by productId_; Dictionary.Add throws if two listed master-data entries share a product
	/// id.
	/// </summary>
	private Dictionary<string, Button> purchaseButtonList_ = new Dictionary<string, Button>();

	protected override void Start()
	{
		base.Start();

		// Instantiated before the product loop, so the caution entry is the first child in the
		// list.
		GameObject objCaution = Instantiate(cautionButtonPrefab_.I, ButtonSpace, false);
		objCaution.GetComponentInChildren<Button>().onClick.AddListener(OnCaution);

		PurchasingMasterDataBundle purchaseMasterData = ResourceLoader.Load<PurchasingMasterDataBundle>("Purchase/Purchasing/Purchasing", ResourceLoader.DataFolder.Root);
		foreach (PurchasingMasterData purchaseData in purchaseMasterData.values_)
		{
			// Products with a positive limit_ get no button at all.
			if (purchaseData.limit_ > 0)
			{
				continue;
			}

			GameObject objPurchase = Instantiate(purchaseButtonPrefab_.I, ButtonSpace, false);
			Button button          = objPurchase.GetComponentInChildren<Button>();
			objPurchase.transform.Find("Btn/Normal/Product/TextCount").GetComponent<TextMeshProUGUI>().text = purchaseData.valueSpiritBallNum_.ToString();
			objPurchase.transform.Find("Btn/Normal/Consume/TextCount").GetComponent<TextMeshProUGUI>().text = purchaseData.productPrice_.ToString();
            // The foreach variable is fresh on each pass, so each button's delegate purchases its
            // own product.
            button.onClick.AddListener(delegate { OnPurchase(purchaseData); });

            purchaseButtonList_.Add(purchaseData.productId_, button);
		}

		// The animator stays off while the dialog is idle; WaitForOpen2Close switches it on only
		// for the open period.
		SetAnimatorActive(false);
	}

	public override IEnumerator WaitForOpen2Close()
	{
		SetAnimatorActive(true);

		MenuWebUtility<Web.RequestShopGetProductList, Web.ResponseShopGetProductList> webOp = new MenuWebUtility<global::Web.RequestShopGetProductList, global::Web.ResponseShopGetProductList>();
		Web.RequestShopGetProductList request = new Web.RequestShopGetProductList();
		yield return webOp.ExecuteCoroutine(request);

		// On a request error the method returns here, skipping both the base open-to-close wait
		// and the final SetAnimatorActive(false).
		if (webOp.Result == MenuWebUtility<global::Web.RequestShopGetProductList, global::Web.ResponseShopGetProductList>.ResultId.Error)
		{
			yield break;
		}

		// A button stays visible only if the server's product list contains its id; for example,
		// with products ["a"], buttons "a" and "b" leave "a" shown and "b" hidden. A null response
		// leaves every button as it was.
		if (webOp.Response != null) {
			foreach (KeyValuePair<string, Button> button in purchaseButtonList_) {
				bool active = webOp.Response.products.Contains(button.Key);
				button.Value.gameObject.SetActive(active);
            }
		}

		yield return base.WaitForOpen2Close();

		SetAnimatorActive(false);
	}

	private void OnCaution()
	{
		MenuOpenURL.Open(MenuOpenURL.Url.PurchaceHelp);
	}

	private void OnPurchase(PurchasingMasterData purchaseData)
	{
		StartCoroutine(ExcecutePurchase(purchaseData));
	}

	private IEnumerator ExcecutePurchase(PurchasingMasterData purchaseData) {
		// The Ref wrapper carries the finished web operation out of EnsurePurchasable, since a
		// coroutine cannot return a value.
		Ref<MenuWebUtility<Web.RequestShopEnsurePurchasable,Web.ResponseShopEnsurePurchasable>> refWebOp = new Ref<MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>>();
		yield return EnsurePurchasable(refWebOp, purchaseData.productId_);
		MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable> webOp = refWebOp.Get();

		// A completed request with a refusal shows a message (a reason outside these three cases
		// ends silently), one that allows it goes on to the purchase; a request error ends silently.
		if (webOp.Result == MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>.ResultId.Complete) {
			if (webOp.Response != null) {
				if (!webOp.Response.is_purchasable) {
					switch (webOp.Response.reason) {
						case ( int ) Web.PurchasableReason.SumMonthlyOver:
							yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, MixedTextMasterData.GetValue("MenuDialogLimitMonthlySum"));
							break;
						case ( int ) Web.PurchasableReason.LimitPurchaseCountOver:
							yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, MixedTextMasterData.GetValue("MenuDialogLimitPurchaseCount"));
							break;
						case ( int ) Web.PurchasableReason.ProductScriptDateTimeProblem:
							yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, MixedTextMasterData.GetValue("MenuDialogOutOfSellingPeriod"));
							break;
					}
				}
				else {
					var purchase = new MenuShopPurchase(transform, true, false);
					purchase.PurchaseCallback(purchaseData, false);
					// Holds this coroutine until the purchase flow reports it has stopped running.
					yield return new WaitWhile(() => purchase.IsRunnning);
				}
			}
		}
	}

	/// <summary>
	/// The operation is stored in refWebOp only after the request coroutine finishes, so callers
	/// must read it after yielding on this method.
	/// </summary>
	public static IEnumerator EnsurePurchasable(Ref<MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>> refWebOp, string productId) {
		MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable> webOp = new MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>();
		Web.RequestShopEnsurePurchasable request = new Web.RequestShopEnsurePurchasable
		{
			product_id = productId
		};

		yield return webOp.ExecuteCoroutine(request);
		refWebOp.Set(webOp);
	}
}
