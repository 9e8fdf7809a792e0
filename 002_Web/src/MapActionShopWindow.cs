/*
 * Unity component that wires the shop dialogs together and opens the shop list. Start gives the
 * after-purchase dialog and the buy dialog one shared tap guard and builds the MapActionShopList.
 * OpenShopList relies on Start having run: it passes the action point ids to the buy dialog, then
 * yields until the list is closed.
 */
using System.Collections;
using UnityEngine;

public class MapActionShopWindow : MonoBehaviour
{
	[SerializeField]
	Tapguard		tapGuard_ = null;
	MapActionShopList shopList_	= null;

	readonly CachedComponentFinder<MapActionShopBuyDialog> cachedBuyDialog_ =
		new CachedComponentFinder<MapActionShopBuyDialog>("ActionPointWindowShopBuy");
	readonly CachedComponentFinder<MapActionShopBuyAfterDialog> cachedBuyAfterDialog_ =
		new CachedComponentFinder<MapActionShopBuyAfterDialog>("ActionPointWindowShopAfter");
	readonly CachedComponentFinder<UnityEngine.Transform> cachedShopList_ =
		new CachedComponentFinder<UnityEngine.Transform>("ActionPointWindowShopList");

	MapActionShopBuyDialog BuyDialog
	{
		// Both dialogs are fetched from their named child objects, or added there when missing.
		get {return this.cachedBuyDialog_.GetOrAddComponent(transform);}
	}

	MapActionShopBuyAfterDialog BuyAfterDialog
	{
		get {return this.cachedBuyAfterDialog_.GetOrAddComponent(transform);}
	}

	UnityEngine.Transform ShopList
	{
		get {return this.cachedShopList_.GetComponent(transform);}
	}

	//=============================================================
	void Start()
	{
		// The after-purchase dialog receives the tap guard before the buy dialog is initialized
		// with it.
		this.BuyAfterDialog.CachedTapguard = this.tapGuard_;
		this.BuyDialog.Initialize(this.tapGuard_, this.BuyAfterDialog);
		this.shopList_ = new MapActionShopList(ShopList, BuyDialog);
	}

	//=============================================================
	public IEnumerator OpenShopList(
		MapActionShopMasterData master,
		int actionPointId,
		int actionPointUniqueId,
		System.Action<MapActionShopBuyDialog.BuyInfo> onFinished)
	{
		this.BuyDialog.SetUp(actionPointId, actionPointUniqueId);
		yield return this.shopList_.ShowItemData(master, onFinished);
	}
}
