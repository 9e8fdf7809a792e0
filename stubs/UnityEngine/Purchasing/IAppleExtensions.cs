// Stand-in for UnityEngine.Purchasing.IAppleExtensions: the App Store's restore call.
namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions
    {
        void RestoreTransactions(System.Action<bool> callback);
    }
}
