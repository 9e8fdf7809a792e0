/*
 * Platform-specific purchase handling, plugged into the billing flow through IPlatformState. On
 * Android and iOS, OnProcessPurchase saves the store receipt in LocalSaveData and reports the
 * purchase as complete at once, so this saved copy is the only record until the server verifies
 * it. Buy finds that copy by product ID and stamps the transaction ID on it; CheckRecipt then asks
 * the server to verify it, and on success deletes the copy and parses the response as a Reward.
 * Restore replays every saved copy through CheckRecipt one after another, and ExistRestoreData
 * reports whether any copies remain. The editor variant fakes the store and builds rewards from
 * master data.
 */
using Stores;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Web;
using static Web.Reward;

/// <summary>
/// Android課金管理データ
/// </summary>
[System.Serializable]
public class AndroidRecipt
{
	/// <summary>
	/// 購入テーブルのID
	/// </summary>
	public string productid_;
	/// <summary>
	/// 購入時に発行するトランザクションID
	/// </summary>
	public string transactionid_;
	/// <summary>
	/// 購入情報
	/// </summary>
	public Payload payload_;

	/// <summary>
	/// アプリレシート
	/// </summary>
	private class Recipt
	{
		public string Payload;
		public string Store;
		public string TransactionID;
	}

	/// <summary>
	/// 購入情報
	/// </summary>
	[System.Serializable]
	public class Payload
	{
		public string json;
		public string signature;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AndroidRecipt(PurchaseEventArgs args, string transactionid)
	{
		// The store receipt is JSON whose Payload field is itself JSON holding the purchase data
		// and its signature; backslashes are stripped from the purchase data before it is kept.
		productid_ = args.purchasedProduct.definition.id;
		var recipt = JsonUtility.FromJson<Recipt>(args.purchasedProduct.receipt);
		payload_ = JsonUtility.FromJson<Payload>(recipt.Payload);
		payload_.json = payload_.json.Replace("\\", string.Empty);
		transactionid_ = transactionid;
	}
}

/// <summary>
/// Android支払い
/// </summary>
internal class AndroidPlatformState : IPlatformState
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AndroidPlatformState(ConfigurationBuilder builder)
	{
		// The bytes from GooglePlayTangle.Data are Base64-encoded and given to the Google Play
		// configuration as its public key.
		var key = Convert.ToBase64String(GooglePlayTangle.Data());
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey(key);
	}

	/// <summary>
	/// 初期化時処理
	/// </summary>
	public IObservable<Unit> OnInitialized(IStoreController controller, IExtensionProvider provider)
	{
		// Android has nothing to wait for, so initialization continues on the single Unit emitted
		// here.
		return Observable.ReturnUnit();
	}

	/// <summary>
	/// 購入成功時処理
	/// </summary>
	public PurchaseProcessingResult OnProcessPurchase(PurchaseEventArgs args)
	{
		var recipt = new AndroidRecipt(args, string.Empty);
		// The receipt is saved with an empty transaction ID; Buy or CheckRecipt supplies the ID
		// later.
		LocalSaveData.Body.Instance.androidRecipts_.Add(new AndroidRecipt(args, string.Empty));
		LocalSaveData.Body.Instance.Save();
		// Complete tells the store the purchase is finished, so the local receipt has to be saved
		// before this returns.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// レシートチェック
	/// </summary>
	public IObservable<Reward> Buy(StoreController context, string guestid, string transactionId, string productid)
	{
		//購入管理データの取得
		var recipt = LocalSaveData.Body.Instance.androidRecipts_.FirstOrDefault(element => element.productid_ == productid);
		//データが無かったら例外
		if (recipt == null)
		{
			// If several receipts for the same product are saved, the first one in the list is
			// used. The exception is thrown when Buy is called, not delivered through the returned
			// observable.
			throw new InAppBillingPurchaceException(productid, PurchaseFailureReason.Unknown);
		}

		//トランザクションIDの上書き保存
		recipt.transactionid_ = transactionId;
		// Saving here lets the transaction ID survive a restart that happens before verification
		// ends.
		LocalSaveData.Body.Instance.Save();

		return CheckRecipt(guestid, recipt);
	}

	/// <summary>
	/// トランザクションID取得
	/// </summary>
	public IObservable<InAppBilling.RestoreResult> Restore(StoreController context, string guestid)
	{
		var result = new InAppBilling.RestoreResult();

		var data = LocalSaveData.Body.Instance;
		IObservable<InAppBilling.RestoreResult> ret = null;
		if (0 < data.androidRecipts_.Count)
		{
			//管理データの回復
			var recipts = new List<AndroidRecipt>(data.androidRecipts_);
			// The list is copied because CheckRecipt removes each verified receipt from the saved
			// list while this sequence is still enumerating. Concat runs the checks one at a time,
			// and Last waits for the final one before marking the result complete. If any check
			// errors, the whole sequence errors and Completed stays false.
			ret = recipts.Select(recipt => CheckRecipt(guestid, recipt).Do(reward =>
			{
				result.buyItems_.Add(new InAppBilling.Item { MasterData = PurchasingMasterDataBundle.GetData(recipt.productid_), Reward = reward });
			})).Concat().Last().Select(_ =>
			{
				result.Completed = true;
				return result;
			});
		}
		else
		{
			// Completed is set after Return is built, and the subscriber still sees it because the
			// same result object is the one emitted.
			ret = Observable.Return(result);
			result.Completed = true;
		}
		return ret;
	}

	/// <summary>
	/// レシートチェック
	/// </summary>
	private IObservable<Reward> CheckRecipt(string guestid, AndroidRecipt recipt)
	{
		// Starts as an already-finished step, so the verification below runs directly when the
		// receipt already has a transaction ID.
		IObservable<Unit> prev_seq = Observable.ReturnUnit();
		//レシートからトランザクションIDを取り出せなかったら
		if (string.IsNullOrEmpty(recipt.transactionid_))
		{
			//トランザクションIDを新規発行する
			prev_seq = WebOperator.RequetTransaction(guestid, string.Empty).Select(responce =>
			{
				// The new ID is held only on the receipt object in memory; it reaches disk with
				// the next Save of the receipt list.
				recipt.transactionid_ = responce.transaction_id;
				return Unit.Default;
			});
		}

		// Last keeps only the final response. On success, the receipt is removed and the list
		// saved before the server message is parsed as a Reward, so a later restore does not check
		// the same receipt again.
		return prev_seq.SelectMany(_ => WebOperator.RequestCheckReceiptForAndroid(guestid, recipt.transactionid_, recipt.payload_.json, recipt.payload_.signature).Last().Select(responce =>
		{
			//管理データの削除
			LocalSaveData.Body.Instance.androidRecipts_.Remove(recipt);
			LocalSaveData.Body.Instance.Save();
			return JsonUtility.FromJson<Reward>(responce.message);
		}).Catch((Exception e) =>
		{
			IObservable<Reward> ret = null;
			// Only an OwlException with this result code causes a retry: a replacement transaction
			// ID is fetched and the whole check runs again, through this same error handling.
			// Every other error reaches the caller.
			var exception = e as OwlException;
			if (exception != null &&
				exception.ContentsRescode == 11111)
			{
				//不正トランザクションID
				//プラットフォームのトランザクションIDを取得する
				ret = WebOperator.ReTransactionID(guestid, recipt.transactionid_, recipt.productid_).SelectMany(responce =>
				{
					recipt.transactionid_ = responce;
					return CheckRecipt(guestid, recipt);
				}).Concat();
			}
			else
			{
				//他のエラーは外にあげます
				throw e;
			}
			return ret;
		})).Concat();
	}

	/// <summary>
	/// リストア情報があるか確認
	/// </summary>
	public bool ExistRestoreData()
	{
		// True while any Android receipt is still waiting for server verification.
		return LocalSaveData.Body.Instance.androidRecipts_.Any();
	}
}

/// <summary>
/// iOSアプリレシートデータ
/// </summary>
[System.Serializable]
public class iOSRecipt
{
	/// <summary>
	/// 購入テーブルのID
	/// </summary>
	public string productid_;
	/// <summary>
	//購入時に発行するトランザクションID
	/// </summary>
	public string transactionid_;
	/// <summary>
	/// 購入情報
	/// </summary>
	public string payload_;

	/// <summary>
	/// アプリレシート
	/// </summary>
	public class Recipt
	{
		public string Store;
		public string TransactionID;
		public string Payload;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public iOSRecipt(PurchaseEventArgs args, string transactionid)
	{
		productid_ = args.purchasedProduct.definition.id;
		// The receipt text from the position FindIndex reports for '{' onward is parsed, and its
		// Payload is kept as the raw string that is sent for verification.
		var pos = MyExtensionMethods.FindIndex(args.purchasedProduct.receipt, '{');
		var json = args.purchasedProduct.receipt.Substring(pos);
		var recipt = JsonUtility.FromJson<Recipt>(json);
		payload_ = recipt.Payload;
		transactionid_ = transactionid;
	}
}

/// <summary>
/// iOS支払い
/// </summary>
internal class iOSPlatformState : IPlatformState
{
	private enum RestoreResult
	{
		Idle,
		Success,
		Failed
	}

	/// <summary>
	/// Set from Apple's restore callback; OnInitialized and Restore poll it each frame while it
	/// stays Idle.
	/// </summary>
	private RestoreResult restoreResult_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public iOSPlatformState(ConfigurationBuilder builder)
	{
		restoreResult_ = RestoreResult.Idle;
	}

	/// <summary>
	/// 初期化時処理
	/// </summary>
	public IObservable<Unit> OnInitialized(IStoreController controller, IExtensionProvider provider)
	{
		//リストア処理
		var apple = provider.GetExtension<IAppleExtensions>();
		// The callback may run later. The returned observable emits every frame while
		// restoreResult_ is Idle and completes once the callback has set Success or Failed, so
		// initialization waits for the restore to end in either case.
		apple.RestoreTransactions((result) =>
		{
			restoreResult_ = result ? RestoreResult.Success : RestoreResult.Failed;
		});

		return Observable.EveryUpdate().TakeWhile(_=> restoreResult_ == RestoreResult.Idle).AsUnitObservable();
	}

	/// <summary>
	/// 支払い成功時処理
	/// </summary>
	public PurchaseProcessingResult OnProcessPurchase(PurchaseEventArgs args)
	{
		LocalSaveData.Body.Instance.iOSRecipts_.Add(new iOSRecipt(args, string.Empty));
		LocalSaveData.Body.Instance.Save();
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// レシートチェック
	/// </summary>
	public IObservable<Reward> Buy(StoreController context, string guestid, string transactionId, string productid)
	{
		//購入管理データの取得
		var recipt = LocalSaveData.Body.Instance.iOSRecipts_.FirstOrDefault(element => element.productid_ == productid);
		//データが無かったら例外
		if (recipt == null)
		{
			throw new InAppBillingPurchaceException(productid, PurchaseFailureReason.Unknown);
		}

		recipt.transactionid_ = transactionId;
		LocalSaveData.Body.Instance.Save();

		return CheckRecipt(guestid, recipt);
	}

	/// <summary>
	/// トランザクションID取得
	/// </summary>
	public IObservable<InAppBilling.RestoreResult> Restore(StoreController context, string guestid)
	{
		var result = new InAppBilling.RestoreResult();

		var data = LocalSaveData.Body.Instance;
		// Subscribers first receive one null per frame until Apple's restore finishes, and they
		// must skip these nulls. Defer delays reading the saved receipts until then, whether the
		// restore succeeded or failed.
		return Observable.EveryUpdate().TakeWhile(_ => restoreResult_ == RestoreResult.Idle).Select(_ => (InAppBilling.RestoreResult)null).Concat(Observable.Defer(() =>
		{
			IObservable<InAppBilling.RestoreResult> ret = null;
			if (0 < data.iOSRecipts_.Count)
			{
				//管理データの回復
				var recipts = new List<iOSRecipt>(data.iOSRecipts_);
				// Follows the same sequential checking and completion rule as the Android restore.
				ret = recipts.Select(recipt => CheckRecipt(guestid, recipt).Do(reward =>
				{
					result.buyItems_.Add(new InAppBilling.Item { MasterData = PurchasingMasterDataBundle.GetData(recipt.productid_), Reward = reward });
				})).Concat().Last().Select(_ =>
				{
					result.Completed = true;
					return result;
				});
			}
			else
			{
				result.Completed = true;
				ret = Observable.Return(result);
			}
			return ret;
		}));
	}

	/// <summary>
	/// レシートチェック
	/// </summary>
	private IObservable<Reward> CheckRecipt(string guestid, iOSRecipt recipt)
	{
		IObservable<Unit> prev_seq = Observable.ReturnUnit();
		//レシートからトランザクションIDを取り出せなかったら
		if (string.IsNullOrEmpty(recipt.transactionid_))
		{
			//トランザクションIDを新規発行する
			prev_seq = WebOperator.RequetTransaction(guestid, string.Empty).Select(responce =>
			{
				recipt.transactionid_ = responce.transaction_id;
				return Unit.Default;
			});
		}

		// Verification sends the raw payload string; the retry on the result code follows the same
		// flow as on Android.
		return prev_seq.SelectMany(_ => WebOperator.RequestCheckReceiptForiOS(guestid, recipt.transactionid_, recipt.payload_).Last().Select(checkReciptResponce =>
		{
			//管理データの削除
			LocalSaveData.Body.Instance.iOSRecipts_.Remove(recipt);
			LocalSaveData.Body.Instance.Save();
			return JsonUtility.FromJson<Reward>(checkReciptResponce.message);
		}).Concat().Catch((Exception e) =>
		{
			IObservable<Reward> ret = null;
			var exception = e as OwlException;
			if (exception != null &&
				exception.ContentsRescode == 11111)
			{
				//不正トランザクションID
				//プラットフォームのトランザクションIDを取得する
				ret = WebOperator.ReTransactionID(guestid, recipt.transactionid_, recipt.productid_).SelectMany(responce =>
				{
					recipt.transactionid_ = responce;
					return CheckRecipt(guestid, recipt);
				}).Concat();
			}
			else
			{
				//他のエラーは外にあげます
				throw e;
			}
			return ret;
		})).Concat();
	}

	/// <summary>
	/// リストア情報があるか確認
	/// </summary>
	public bool ExistRestoreData()
	{
		return LocalSaveData.Body.Instance.iOSRecipts_.Any();
	}
}

/// <summary>
/// Editor支払い
/// </summary>
internal class EditorPlatformState : IPlatformState
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public EditorPlatformState(ConfigurationBuilder builder)
	{
		//初期化ダイアログを表示
		StandardPurchasingModule.Instance().useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
	}

	/// <summary>
	/// 初期化時処理
	/// </summary>
	public IObservable<Unit> OnInitialized(IStoreController controller, IExtensionProvider provider)
	{
		return Observable.ReturnUnit();
	}

	/// <summary>
	/// 支払い成功時処理
	/// </summary>
	public PurchaseProcessingResult OnProcessPurchase(PurchaseEventArgs args)
	{
		// Nothing is saved in the editor, so Buy needs no stored receipt.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// レシートチェック
	/// </summary>
	public IObservable<Reward> Buy(StoreController context, string guestid, string transactionId, string productid)
	{
		return RequestCheckReceipt(guestid, transactionId, productid);
	}

	/// <summary>
	/// トランザクションID取得
	/// </summary>
	public IObservable<InAppBilling.RestoreResult> Restore(StoreController context, string guestid)
	{
		var result = new InAppBilling.RestoreResult();

		var data = LocalSaveData.Body.Instance;
		IObservable<InAppBilling.RestoreResult> ret = null;
		// Reads the Android receipt list and emits one Unit per entry, without contacting the
		// server or removing anything, then reports completion.
		if (0 < data.androidRecipts_.Count)
		{
			//管理データの回復
			ret = data.androidRecipts_.Select(recipt => Observable.ReturnUnit()).Concat().Last().Select(_ =>
			{
				result.Completed = true;
				return result;
			});
		}
		else
		{
			ret = Observable.Return(result);
			result.Completed = true;
		}
		return ret;
	}

	/// <summary>
	/// デバッグ用レシートチェック
	/// </summary>
	public IObservable<Reward> RequestCheckReceipt(string guestid, string transactionId, string productid)
	{
		Reward reward = new Reward();

		var md = PurchasingMasterDataBundle.GetData(productid);
		// A value spirit-ball entry is always added, even for a count of 0, while a free entry is
		// added only when its count is above 0. E.g. 120 value and 0 free give one value entry of
		// 120 and no free entry.
		reward.value_spirit_balls.Add(new ValueSpiritBall { item_num = md.valueSpiritBallNum_, how = How.Purchase.ToString() });
		if (md.freeSpiritBallNum_ > 0)
		{
			reward.free_spirit_balls.Add(new FreeSpiritBall { item_num = md.freeSpiritBallNum_, how = How.Purchase.ToString() });
		}

		return Observable.Return(reward);
	}

	/// <summary>
	/// リストア情報があるか確認
	/// </summary>
	public bool ExistRestoreData()
	{
		// Always false, so the editor reports no pending restore even when Restore would find
		// Android receipts.
		return false;
	}

}
