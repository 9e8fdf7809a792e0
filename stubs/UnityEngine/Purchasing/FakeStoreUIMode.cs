// Stand-in for UnityEngine.Purchasing.FakeStoreUIMode.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity also has a DeveloperUser mode; this stub does not.
    /// </summary>
    public enum FakeStoreUIMode
    {
        Default,
        StandardUser,
    }
}
