// Stand-in for UnityEngine.AssetBundleRequest: the asset is loaded at once, so the request is done when made.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        internal AssetBundleRequest(Object loaded)
        {
            asset = loaded;
            Complete();
        }
    }
}
