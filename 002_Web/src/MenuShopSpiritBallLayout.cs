/*
 * Fills the shop list with a caution entry that opens the purchase help page, followed by one
 * entry for each product in the purchasing master bundle that passes the filter. A product is
 * listed only if its limit_ is not above zero and its id is in the given products array.
 * productCount_ counts only the product entries, and each entry's button passes its own master
 * data to purchaseAction_.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using starling;
using TMPro;
using UnityEngine.UI;


public class MenuShopSpiritBallLayout {

	Transform parent_;
    PurchasingMasterDataBundle bundleData_;
    UnityAction<PurchasingMasterData> purchaseAction_;
    int productCount_;

    CachedGameObject cacheCaution_ = new CachedGameObject("UI/Shop/UnitCaution");
    CachedGameObject cacheSpirit_ = new CachedGameObject("UI/Shop/UnitSpiritBall");



	public MenuShopSpiritBallLayout(Transform parent, UnityAction<PurchasingMasterData> purchaseAction, string[] products)
	{
		parent_ = parent;
        purchaseAction_ = purchaseAction;
        bundleData_ = ResourceLoader.Load<PurchasingMasterDataBundle>("Purchase/Purchasing/Purchasing", ResourceLoader.DataFolder.Root);
        // The caution entry is always created first, so it sits at the top of the list.
        var inst = MenuInstantiateObject.Instantiate(parent_, cacheCaution_.I, "UnitCaution");
        var btn = inst.transform.GetChild(0).GetComponent<Button>();
        btn.onClick.AddListener(() => {
            MenuOpenURL.Open(MenuOpenURL.Url.PurchaceHelp);
        });
        productCount_ = 0;
        foreach (var purchaseData in bundleData_.values_) {
            // Products with a positive limit_ are never listed here.
            if (purchaseData.limit_ > 0) {
                continue;
            }
            // Matching uses string.CompareTo equal to zero against each id in products.
            if (IEnumerableEx.FindIndex(products, product => product.CompareTo(purchaseData.productId_) == 0) < 0) {
                continue;
            }
            SetupPurchase(purchaseData);
            productCount_++;
        }
	}

    public int ProductCount
    {
        get
        {
            return productCount_;
        }
    }

    void SetupPurchase(PurchasingMasterData purchaseData)
    {
        // Each entry's object name ends with the product id_.
        var inst = MenuInstantiateObject.Instantiate(parent_, cacheSpirit_.I, "UnitSpiritBall" + purchaseData.id_);
        var instRoot = inst.transform.GetChild(0);
        var btn = instRoot.GetComponent<ExButton>();
        // The lambda captures this call's purchaseData, so each button buys its own product.
        btn.onClick.AddListener(() => {
            purchaseAction_(purchaseData);
        });
        var txtProduct = instRoot.Find("Normal/Product/TextCount").GetComponent<TextMeshProUGUI>();
        var txtConsume = instRoot.Find("Normal/Consume/TextCount").GetComponent<TextMeshProUGUI>();
        // Shows paid plus free balls together; for example 100 value and 10 free display "110".
        txtProduct.text = (purchaseData.valueSpiritBallNum_ + purchaseData.freeSpiritBallNum_).ToString();
        txtConsume.text = purchaseData.productPrice_.ToString();
    }
}
