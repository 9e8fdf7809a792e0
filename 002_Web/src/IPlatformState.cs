/*
 * Per-platform purchase behaviour on top of Unity IAP: store initialization and purchase
 * processing, buying and restoring as observables, and checking whether restore data exists.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UniRx;

interface IPlatformState
{
	IObservable<Unit> OnInitialized(IStoreController controller, IExtensionProvider provider);
	PurchaseProcessingResult OnProcessPurchase(PurchaseEventArgs args);
	IObservable<Web.Reward> Buy(StoreController context, string guestid, string transactionId, string productid);
	IObservable<InAppBilling.RestoreResult> Restore(StoreController context, string guestid);
	bool ExistRestoreData();
}
