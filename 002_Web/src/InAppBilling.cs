/*
 * Runs in-app purchases through Unity IAP and the game server. StoreController registers each
 * product with a ConfigurationBuilder and starts UnityPurchasing.Initialize. It is also a
 * CustomYieldInstruction, so InAppBilling.Create can wait on it as a coroutine until an
 * initialization callback sets Initilized. A purchase runs as one observable chain: a server
 * purchasability check, a transaction ID request, the store purchase, then the platform-side Buy
 * that adds rewards to a shared BuyResult. The IStoreListener callbacks change PurchaseState, and
 * Purchase polls that state every frame, so the callbacks and the chain share it. When the chain
 * ends it resets the state and sends one telemetry record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UniRx;


internal class StoreController : CustomYieldInstruction, IStoreListener
{
	/// <summary>
	/// Purchase sets Busy, ProcessPurchase sets Success, OnPurchaseFailed sets Cancel or Error, and
	/// Buy's Finally sets Idle again.
	/// </summary>
	public enum PurchaseStateType
	{
		Idle,   //処理中ではない
		Busy,    //処理中
		Success, //購入成功
		Cancel,  //購入キャンセル
		Error   //購入失敗
	}

	/// <summary>
	/// Set only in OnInitialized, and Purchase dereferences it, so a purchase must not start before
	/// initialization has succeeded.
	/// </summary>
	IStoreController controller_;

	public StoreController(IEnumerable<InAppBillingProduct> products)
	{
		var standardPurchasingModule = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(standardPurchasingModule);
		// The platform state is created before Initialize is called because OnInitialized and
		// ProcessPurchase forward to it.
		PlatformState = new AndroidPlatformState(builder);

		foreach (var x in products)
		{
			builder.AddProduct(x.id_, x.type_);
		}

		Initilized = false;
		UnityPurchasing.Initialize(this, builder);
	}
	public IPlatformState PlatformState { get; private set; } = null;
	public bool Initilized { get; private set; } = false;
	public bool Buying { get; private set; } = false;
	public PurchaseStateType PurchaseState { get; private set; } = PurchaseStateType.Idle;
	public Exception Exception { get; private set; } = null;
	//IStoreListener
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		controller_ = controller;
		// Initilized becomes true only when the platform state's initialization observable
		// completes, so keepWaiting keeps the caller's coroutine suspended until the
		// platform-specific setup has finished.
		PlatformState.OnInitialized(controller, extensions)
			.DoOnCompleted(() => Initilized = true)
			.Subscribe();
	}
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// A failed initialization also ends the wait; Create then finds Exception set and throws
		// it instead of building an InAppBilling.
		Initilized = true;
		Exception = new InAppBillingInitializeException();
	}
	public override bool keepWaiting { get { return !Initilized; } }


	//IStoreListener
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		CutLog("Purchase OK Receipt: " + args.purchasedProduct.receipt);
		PurchaseState = PurchaseStateType.Success;
		// The platform state's return value decides whether Unity IAP treats the transaction as
		// complete or keeps it pending.
		return PlatformState.OnProcessPurchase(args);
	}
	//IStoreListener
	public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
	{
		switch (reason)
		{
		// A user cancel is not treated as an error: Purchase emits one value and completes, and
		// Buy leaves Result false because the state is not Success.
		case PurchaseFailureReason.UserCancelled:
			PurchaseState = PurchaseStateType.Cancel;
			break;
		default:
			PurchaseState = PurchaseStateType.Error;
			Exception = new InAppBillingPurchaceException(item.definition.id, reason);
			break;
		}
	}


	/// <summary>
	/// Steps through the string in 500-character windows; for example, 1,200 characters give
	/// windows at 0, 500 and 1000 with cut sizes 500, 500 and 200.
	/// </summary>
	private static void CutLog(string str)
	{
		int line_length_limit_ = 500;

		int cur = 0;
		while (cur < str.Length)
		{
			var datasize = str.Length - cur;
			var cutsize = line_length_limit_ < datasize ? line_length_limit_ : datasize;

			cur += line_length_limit_;
		}
	}




	/// <summary>
	/// If a purchase is already Busy, this returns an immediate single value and starts nothing.
	/// Otherwise it calls InitiatePurchase at call time, not on subscription, and the returned
	/// stream waits for a callback to move the state away from Busy.
	/// </summary>
	IObservable<Unit> Purchase(string productid)
	{
		IObservable<Unit> result = Observable.ReturnUnit();
		if (PurchaseState != PurchaseStateType.Busy)
		{
			PurchaseState = PurchaseStateType.Busy;
			controller_.InitiatePurchase(productid, "Yaoyorozu");

			return Observable.Create<Unit>(stream =>
			{
				// TakeWhile completes on the first frame where the state is no longer Busy.
				// DoOnCompleted then maps Success or Cancel to one value and Error to OnError with
				// the stored Exception.
				return Observable.EveryUpdate()
					.TakeWhile(_ => PurchaseState == PurchaseStateType.Busy) //TakeUntilValueChanged を利用したかったけどとれない
					.DoOnCompleted(() =>
					{
						switch (PurchaseState)
						{
						case PurchaseStateType.Success:
						case PurchaseStateType.Cancel:
							stream.OnNext(Unit.Default);
							stream.OnCompleted();
							break;
						case PurchaseStateType.Error:
							stream.OnError(Exception);
							break;
						default:
							throw new NotSupportedException();
						}
					})
					.Timeout(TimeSpan.FromSeconds(20))
					.Subscribe();
			});
		}
		return result;
	}


	/// <summary>
	/// Clears both result flags first. If a buy is already running, it returns a single value and
	/// leaves Result false. The product id is lowercased before the master data lookup.
	/// </summary>
	internal IObservable<Unit> Buy(InAppBilling.BuyResult buyResult, string guestid, string productid)
	{
		buyResult.Result = false;
		buyResult.ExistRestoreData = false;

		IObservable<Unit> result = Observable.ReturnUnit();
		if (Buying == false)
		{
			Buying = true;
			productid = productid.ToLower();
			var masterData = PurchasingMasterDataBundle.GetData(productid);
			if (masterData == null)
			{
				throw new Exception(string.Format("PurchasingMasterData {0} がみつかりませんでした", productid));
			}

			// When the platform still holds restore data, no new purchase is made and both
			// ExistRestoreData and Result are reported as true.
			if (PlatformState.ExistRestoreData() == false)
			{
				var telemetry = new Telemetry.PurchaseRecord()
				{
					product_id = productid,
					product_price = masterData.productPrice_,
					status = "NG"
				};

				// Captured by the closures below: the transaction step writes it and the platform
				// Buy step reads it.
				string transactionId = string.Empty;
				result = WebOperator.Request<Web.ResponseShopEnsurePurchasable>(
								guestid,
								new Web.RequestShopEnsurePurchasable()
								{
									product_id = productid,
								})
					.SelectMany(responce =>
									{
										// A server refusal becomes an exception that carries the
										// server's reason, so the remaining steps are skipped and
										// DoOnError runs.
										if(responce.is_purchasable == false)
										{
											throw new InAppBillingFaildShopEnsureException(responce.reason);
										}
										return WebOperator.RequetTransactionIDForProduct(guestid, productid);
									})
					.Concat()
					.SelectMany(responce =>
					{
						transactionId = responce.transaction_id;
						telemetry.transaction_id = transactionId;
						return Purchase(productid);
					})
					.Concat()
					.SelectMany(responce =>
					{
						IObservable<Unit> resout = Observable.ReturnUnit();
						// The platform Buy runs only after a successful store purchase. Last keeps
						// its final reward, which is added to buyItems_ with the master data;
						// after a cancel, one value passes through with no items.
						if (PurchaseState == PurchaseStateType.Success)
						{
							resout = PlatformState.Buy(this, guestid, transactionId, productid)
								.Last()
								.Select(reward =>
								{
									buyResult.buyItems_.Add(new InAppBilling.Item() { MasterData = masterData, Reward = reward });
									return Unit.Default;
								});
						}
						return resout;
					})
					.DoOnError(exception =>
					{
						// The error message is stored in the telemetry record and the exception is
						// rethrown, so the subscriber still receives the error.
						telemetry.detail = exception.Message;
						throw exception;
					})
					.DoOnCompleted(() =>
					{
						// The telemetry status is the enum name of the final state, and Result is
						// true only for Success.
						telemetry.status = PurchaseState.ToString();
						buyResult.Result = (PurchaseState == PurchaseStateType.Success);
					})
					.Finally(() =>
					{
						// Finally runs on completion, on error and on disposal. It frees Buying,
						// returns the state to Idle so the next Purchase is not rejected as Busy,
						// and queues the telemetry once.
						Buying = false;
						PurchaseState = PurchaseStateType.Idle;
						Telemetry.MessageBuilder.Instance.AddChunkData(telemetry);
					});
			}
			else
			{
				buyResult.ExistRestoreData = true;
				buyResult.Result = true;
				Buying = false;
			}
		}
		else
		{
		}

		return result;
	}
	
	public IObservable<InAppBilling.RestoreResult> Restore(string guestid)
	{
		return PlatformState.Restore(this, guestid);
	}
}

/// <summary>
/// Public entry point that stores the guest id and forwards Buy and Restore to its StoreController.
/// </summary>
public class InAppBilling
{
	public class Item
	{
		public PurchasingMasterData MasterData { get; internal set; }
		public Web.Reward Reward { get; internal set; }
	}
	public class BuyResult
	{
		public bool Result { get; internal set; } = false;
		public bool ExistRestoreData { get; internal set; } = false;

		/// <summary>
		/// StoreController.Buy adds one entry here for each successful purchase.
		/// </summary>
		public List<InAppBilling.Item> buyItems_ = new List<InAppBilling.Item>();
	}
	public class RestoreResult
	{
		public bool Completed { get; internal set; } = false;
		public List<InAppBilling.Item> buyItems_ = new List<InAppBilling.Item>();
	}

	private string guestid_;
	StoreController controller_;

	private InAppBilling(string guestid, StoreController controller)
	{
		guestid_ = guestid;
		controller_ = controller;
	}

	/// <summary>
	/// Constructing the controller starts store initialization at once. The coroutine ends when
	/// keepWaiting turns false, and the 20-second Timeout fails the stream if that never happens.
	/// </summary>
	public static IObservable<InAppBilling> Create(string guestid, IEnumerable<InAppBillingProduct> products)
	{
		var controller = new StoreController(products);
		return Observable.FromCoroutine(() =>
			{
				return (IEnumerator)controller;
			}).Timeout(TimeSpan.FromSeconds(20))
				.Select(_ =>
				{
					if (controller.Exception != null)
					{
						throw controller.Exception;
					}
					return new InAppBilling(guestid, controller);
				});
	}

	public IObservable<BuyResult> Buy(string productid)
	{
		var buyResult = new BuyResult();
		// The same BuyResult instance is written by the chain and emitted. Result is set in
		// DoOnCompleted, after the value has been emitted, so read it once the stream completes.
		return controller_.Buy(buyResult, guestid_, productid).Select(_ => buyResult);
	}

	public IObservable<RestoreResult> Restore()
	{
		return controller_.Restore(guestid_);
	}


	public Exception Exception { get { return controller_.Exception; } }
}
