/*
 * Builds a local product-list response carrying every id from
 * PurchasingMasterDataBundle.GetProductIds, with is_birthday_registered true. If
 * DebugWeb.ASSERT_WEB_CONNECT_ENABLE is set, response is left unchanged.
 */
using System.Linq;

using Web;

/// <summary>
/// 購入可能プロダクト取得API
/// </summary>
[DEBUG(m_ShowDebugLog = false)]
public static class DebugWebShopGetProductList
{
    #region WEBAPI
    [System.Diagnostics.Conditional("FALSE")]
    public static void GET_RESPONSE(
		ref ResponseShopGetProductList response
	) {
        if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) return;

        response = new ResponseShopGetProductList
        {
			products				= PurchasingMasterDataBundle.GetProductIds().ToArray(),
			is_birthday_registered	= true
        };
    }
    #endregion
}
