/*
 * Pairs a store product id with its Unity IAP product type.
 */
using UnityEngine.Purchasing;


public struct InAppBillingProduct
{
	public string id_;
	public ProductType type_;
}
