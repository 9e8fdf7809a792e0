namespace Web
{
    /// <summary>
    /// Why shop/ensure-purchasable refuses a purchase (ResponseShopEnsurePurchasable.reason).
    /// </summary>
    public enum PurchasableReason
    {
        SumMonthlyOver = 1,               // 月間の購入合計の上限を超える
        LimitPurchaseCountOver = 2,       // 購入回数の上限を超える
        ProductScriptDateTimeProblem = 3, // 販売期間外
    }
}
