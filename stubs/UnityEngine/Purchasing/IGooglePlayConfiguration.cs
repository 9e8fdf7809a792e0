// Stand-in for UnityEngine.Purchasing.IGooglePlayConfiguration: Google Play's store settings.
namespace UnityEngine.Purchasing
{
    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }
}
