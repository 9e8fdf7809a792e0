/*
 * Runs an in-app purchase of a shop product as a coroutine: it creates the billing session on
 * first use, buys the product, shows the result dialog and applies the rewards. For users who are
 * not registered it also shows a birthday registration dialog. PurchaseCallback blocks re-entry
 * with isRunning_, raises the menu tap guard and starts PurchaseCoroutine on a component added to
 * the parent. PurchaseCoroutine waits for WaitForPurchase, then lowers the guard and reloads Home
 * after a successful beginner pack or an unresolved earlier request. isPurchaseSuccess_ and
 * isExistRestoreData_ are reset at each start and set only inside WaitForPurchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;



public class MenuShopPurchase {

	/// <summary>
	/// Hosts both the coroutine component and the birthday dialog.
	/// </summary>
	private Transform parent_;

	private bool isRunning_;
	private bool isEnable_;
	private bool isPurchaseSuccess_;
	/// <summary>
	/// Set when billing reports an unresolved earlier request; PurchaseCoroutine then sends the
	/// user back to Home.
	/// </summary>
	private bool isExistRestoreData_;

	/// <summary>
	/// Null for registered users and after DestroyRegisterBirthday; IsCancel then reads false.
	/// </summary>
	private MenuShopRegisterBirthday birthday_;

	private MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable> enaWebOp_;



	public MenuShopPurchase(Transform parent, bool isRegistered, bool isNeedCancel)
	{
		parent_ = parent;
		birthday_ = null;
		// The dialog's constructor shows it at once, so unregistered users see it as soon as this
		// object exists.
		if(!isRegistered) {
			birthday_ = new MenuShopRegisterBirthday(parent_, isNeedCancel);
		}
		isRunning_ = false;
		isEnable_ = false;
		isPurchaseSuccess_ = false;
		isExistRestoreData_ = false;
		enaWebOp_ = new MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>();
	}

	public bool IsRunnning 
	{
		get{ return isRunning_; }
	}

	public bool IsPurchaseSuccess
	{
		get{ return isPurchaseSuccess_; }
	}

	public bool IsCancel 
	{
		get{ return birthday_ == null ? false : birthday_.IsCancel; }
	}

	/// <summary>
	/// Null until the first successful InAppBilling.Create in WaitForPurchase; it is kept for later
	/// purchases, which then skip initialization.
	/// </summary>
	InAppBilling AppBilling
	{
		get;
		set;
	}

	public void PurchaseCallback(PurchasingMasterData purchaseData, bool isBeginnerPack)
	{
		// A tap while a purchase runs is ignored; the flag is cleared only in PurchaseCoroutine,
		// after WaitForPurchase returns.
		if(isRunning_){
			return;
		}
		isRunning_ = true;
		isPurchaseSuccess_ = false;
		isExistRestoreData_ = false;
		if(SingletonBehaviour<MenuRoot>.IsValid) {
			// Moving the guard to the last sibling draws it above the other menu UI, so it blocks
			// input for the whole purchase.
			MenuRoot.HeaderFooter.TapGuard.SetActive(true);
			MenuRoot.HeaderFooter.TapGuard.transform.SetAsLastSibling();
		}
		// The coroutine lives on a component of parent_, so it runs only as long as that
		// GameObject does.
		var comp = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
		comp.SetCoroutine(new MenuCoroutineFunc<PurchasingMasterData, bool>(PurchaseCoroutine, purchaseData, isBeginnerPack));
	}

	IEnumerator PurchaseCoroutine(PurchasingMasterData purchaseData, bool isBeginnerPack)
	{
		isRunning_ = true;
		if(SingletonBehaviour<MenuRoot>.IsValid) {
			MenuRoot.HeaderFooter.TapGuard.SetActive(true);
			MenuRoot.HeaderFooter.TapGuard.transform.SetAsLastSibling();
		}
		yield return WaitForPurchase(purchaseData, isBeginnerPack);
		isRunning_ = false;
		yield return null;
		if(SingletonBehaviour<MenuRoot>.IsValid) {
			MenuRoot.HeaderFooter.TapGuard.SetActive(false);
		}
		// Footer gets !IsBoughtBegginerPack, which is false right after the flag is set, so the
		// beginner pack entry is hidden before Home reloads.
		if(isBeginnerPack && isPurchaseSuccess_) {
			LoadUserData.User.SetBoughtBegginerPack(true);
			var footer = MenuRoot.HeaderFooter.Footer;
			footer.SetActiveBegginerPack(!LoadUserData.User.IsBoughtBegginerPack);
			MenuManager.LoadStart(MenuManager.Scene.Home);
		}
		if(isExistRestoreData_) {
			MenuManager.LoadStart(MenuManager.Scene.Home);
		}
	}

	IEnumerator WaitForPurchase(PurchasingMasterData purchaseData, bool isBeginnerPack)
	{
		// Initialize InAppBilling
		if(AppBilling == null) {
			// Last() takes the final billing object the Create stream emits and Select caches it
			// in AppBilling; on error the coroutine ends with isPurchaseSuccess_ still false, and
			// PurchaseCoroutine still lowers the guard.
			var getBilledWebOp = new MenuWebOperator<Unit>(InAppBilling.Create(Singleton<UserIdentifier.Body>.Instance.guestId_, PurchasingMasterDataBundle.GetInAppBillingProducts()).Last().Select(
				bill =>	{ 
					AppBilling = bill;
					return Unit.Default;
				}));
			yield return getBilledWebOp;
			if(getBilledWebOp.Error) { 
				yield break;
			}
		}
		// In-App Billing Purchasing
		if(AppBilling != null)
		{
			InAppBilling.BuyResult buyResult = null;
			var buyWebOp = new MenuWebOperator<InAppBilling.BuyResult>(
				AppBilling.Buy(purchaseData.productId_).Select(r => buyResult = r));
			yield return buyWebOp;
			if(buyWebOp.Error) { 
				yield break;
			}
			InAppBilling.BuyResult result = buyWebOp.Success;
			// A false Result shows no dialog here and leaves isPurchaseSuccess_ false.
			if(result.Result) { 
				// An unresolved earlier request is shown as a failure and no rewards are applied;
				// the Home reload happens in PurchaseCoroutine.
				if(result.ExistRestoreData){
					isExistRestoreData_ = true;
					yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId("PurchaseFailedPurchasingUnavailable","PurchaseErrorExistUnresolvedRequest");
				}else{
					// The success dialog waits for OK before any reward is applied.
					yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId("PurchaseSuccessDiagTitle", "PurchaseSuccessDiagMsg");
					// Apply To Player Data
					foreach(var item in buyResult.buyItems_)
					{
						LoadUserData.User.ApplyReward(item.Reward);
					}
					isPurchaseSuccess_ = true;
					if(!isBeginnerPack) {
						// Only ordinary purchases play the money sound; a beginner pack reloads
						// Home instead.
						AudioManager.PlaySe(Se.SMoney, -1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Asks the server whether the product can be bought and stores the answer in isEnable_, which
	/// changes only when the request is Complete. Reasons 1, 2 and 3 show the monthly sum limit,
	/// purchase count limit and selling period messages; any other reason shows no dialog.
	/// </summary>
	IEnumerator EnsurePurchasable(PurchasingMasterData purchaseData)
	{
		var request = new Web.RequestShopEnsurePurchasable() {
			product_id = purchaseData.productId_
		};
		yield return enaWebOp_.ExecuteCoroutine(request);
		var response = enaWebOp_.Response;
		if (enaWebOp_.Result == MenuWebUtility<Web.RequestShopEnsurePurchasable, Web.ResponseShopEnsurePurchasable>.ResultId.Complete) {
			isEnable_ = response.is_purchasable;
			if (!isEnable_)
			{
				switch (response.reason)
				{
					case 1:
						yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, MixedTextMasterData.GetValue("MenuDialogLimitMonthlySum"));
						break;
					case 2:
						yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, MixedTextMasterData.GetValue("MenuDialogLimitPurchaseCount"));
						break;
					case 3:
						yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, MixedTextMasterData.GetValue("MenuDialogOutOfSellingPeriod"));
						break;
				}
			}
		}
		yield return null;
	}



	//======================================================================
	//誕生日を登録させるUIを取り除きます
	//======================================================================
	public void DestroyRegisterBirthday()
	{
		if(birthday_ != null)
		{
			birthday_.DestroyObject();
			birthday_ = null;
		}
		// Also clears the success flag, so IsPurchaseSuccess reads false after the dialog is
		// removed.
		isPurchaseSuccess_ = false;
	}


	[System.Diagnostics.Conditional("FALSE")]
	private static void APPLY_TO_PLAYER_DATA(PurchasingMasterData purchaseData, bool isBeginnerPack)
	{
		LoadUserData.Player.AddValueSpiritBall(purchaseData.valueSpiritBallNum_);
		LoadUserData.Player.AddFreeSpiritBall(purchaseData.freeSpiritBallNum_);
	}
}
