/*
 * Returns a local ensure-purchasable response with is_purchasable true; if
 * DebugWeb.ASSERT_WEB_CONNECT_ENABLE is set, the caller's response is left as passed.
 */
using Web;

/// <summary>
/// 初回課金報酬確認
/// </summary>
[DEBUG(m_ShowDebugLog = false)]
public static class DebugWebShopEnsurePurchsable
{
    #region WEBAPI
    [System.Diagnostics.Conditional("FALSE")]
    public static void GET_RESPONSE(
		ref ResponseShopEnsurePurchasable response
	) {
        if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) return;

        response = new ResponseShopEnsurePurchasable
        {
			is_purchasable = true
        };
    }
    #endregion
}
