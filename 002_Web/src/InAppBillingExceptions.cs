/*
 * Exception types for in-app billing: a failed initialization, a failed purchase that carries the
 * product ID and the store's reason, and a failed shop check that carries an integer reason.
 */
using System;
using UnityEngine.Purchasing;

/// <summary>
/// 課金初期化失敗
/// </summary>
public class InAppBillingInitializeException : Exception
{
	public InAppBillingInitializeException() : base()
	{
	}
}

/// <summary>
/// 課金購入失敗
/// </summary>
public class InAppBillingPurchaceException : Exception
{
	public PurchaseFailureReason Reason { get; private set; }
	public string ProductID { get; private set; }

	/// <summary>
	/// Replaces the base message passed in by the constructor, so Message also includes the product
	/// ID.
	/// </summary>
	public override string Message
	{
		get
		{
			return string.Format("InAppBillingPurchaceException ProductID : {0} Reason: {1}", ProductID, Reason);
		}
	}

	public InAppBillingPurchaceException(string productid, PurchaseFailureReason reason) : base(string.Format("InAppBillingPurchaceException reason:{0}", reason.ToString()))
	{
		ProductID = productid;
		Reason = reason;
	}
}

public class InAppBillingFaildShopEnsureException : Exception
{
	public int Reason { get; private set; }
	public override string Message
	{
		get
		{
			return string.Format("InAppBillingFaildShopEnsureException Reason: {0}", Reason);
		}
	}

	/// <summary>
	/// No base message is passed, so Message is built from Reason alone.
	/// </summary>
	public InAppBillingFaildShopEnsureException(int reason)
	{
		Reason = reason;
	}
}
