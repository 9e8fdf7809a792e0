/*
 * Master data for purchasable products. Get loads it from the Purchase folder on first use and
 * then keeps it in a static instance. The queries find a product by id, list every product id, and
 * wrap each id in an InAppBillingProduct. Validation needs a set of valid set ids passed as the
 * first extra argument.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class PurchasingMasterDataBundle : MasterDataBundle<PurchasingMasterData>
{
	static public PurchasingMasterDataBundle Get()
	{
		if( instance_ == null )
		{
			instance_ = ResourceLoader.Load<PurchasingMasterDataBundle>( "Purchasing", ResourceLoader.DataFolder.Purchase );
		}

		return instance_;
	}

	/// <summary>
	/// Each banner sprite must load unless the banner name is empty. A set id of 1 or more must
	/// also be in the given set. The plain VALID_CHECK_IMPL throws, so validation only works
	/// through this argument form.
	/// </summary>
	protected override void VALID_CHECK_IMPL_WITH_OPTION( int index, PurchasingMasterData elememnt, params object[] args )
	{
		var ids = args.FirstOrDefault() as HashSet<int>;
		ASSERT_CHECK( ( string id ) => ResourceLoader.Load<Sprite>( id, ResourceLoader.DataFolder.BannerImage ) , elememnt.bannerName_, "Banner", true );

		if( UniqueMasterData.IsValidId( elememnt.setID_ ) )
		{
			ASSERT_CHECK_IS_TRUE( ids.Contains( elememnt.setID_ ), elememnt.setID_, "SetId" );
		}
	}

	protected override void VALID_CHECK_IMPL( int index, PurchasingMasterData element )
	{
		throw new System.NotImplementedException( "Need Arguments" );
	}

//----------------------------------
#region Query
//----------------------------------

	static public PurchasingMasterData GetData( string productId )
	{
		return Get().values_.FirstOrDefault( ( value ) => value.productId_ == productId );
	}

	static public IEnumerable<string> GetProductIds()
	{
		return Get().values_.Select( x => x.productId_ );
	}

	static public IEnumerable<InAppBillingProduct> GetInAppBillingProducts()
	{
		return GetProductIds().Select( x => new InAppBillingProduct() { id_ = x } );
	}

#endregion

	static private PurchasingMasterDataBundle instance_;

	static public PurchasingMasterDataBundle Load()
	{
		// Load reads the bundle by a full path from the Root folder on every call and never reads
		// or fills the cached instance.
		return ResourceLoader.Load<PurchasingMasterDataBundle>( "Purchase/Purchasing/Purchasing", ResourceLoader.DataFolder.Root );
	}
}
