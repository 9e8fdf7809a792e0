// Stand-in for UnityEngine.Purchasing.IStoreController: starts purchases.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        void InitiatePurchase(string productId, string payload);
    }
}
