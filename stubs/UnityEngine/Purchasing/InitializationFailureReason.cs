// Stand-in for UnityEngine.Purchasing.InitializationFailureReason.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity also has AppNotKnown; this stub does not.
    /// </summary>
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
    }
}
