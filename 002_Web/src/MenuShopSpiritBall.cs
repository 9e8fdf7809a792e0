/*
 * Builds the spirit ball shop page from a title milestone, a MenuShopPurchase and a product list
 * made by MenuShopSpiritBallLayout. Taps on products are passed on as non-beginner purchases, and
 * the fades show or hide the milestone around the base list animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class MenuShopSpiritBall : MenuShopTableBase {

	MenuMilestone			milestone_;
	MenuShopPurchase		purchase_;
	PurchasingMasterDataBundle					bundleData_;
	MenuShopSpiritBallLayout					layout_;



	public MenuShopSpiritBall(Transform parent, System.Action action, string[] products, bool isRegistered)
		: base(parent)
	{
		milestone_ = new MenuMilestone(parent, Root.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleShopSpiritBall");
		// The purchase is hosted on the page Root, and isNeedCancel is false, so any birthday
		// dialog has no Cancel.
		purchase_ = new MenuShopPurchase(Root, isRegistered, false);

		// Each product entry calls PurchaceActionCallback when tapped.
		layout_ = new MenuShopSpiritBallLayout(LayoutGrp.transform, PurchaceActionCallback, products);
        // The product count plus the caution entry sets the list height, so it must be computed
        // after the layout has filtered the products.
        SetupLayoutSize(layout_.ProductCount + 1);


        // The caller's action runs when the back button is pressed.
        MenuManager.RegisterBackButtonAction(action);
	}


    void PurchaceActionCallback(PurchasingMasterData purchaseData)
    {
		purchase_.PurchaseCallback(purchaseData, false);
    }



	public override IEnumerator FadeIn()
	{
		milestone_.SetActive(true);
		yield return base.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		milestone_.SetActive(false);
		yield return base.FadeOut();
	}
}
