// Stand-in for UnityEngine.Purchasing.Security.GooglePlayTangle: the store's public key is hidden in the real one
// and is not made here, so it holds none.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
