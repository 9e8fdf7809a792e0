// Stand-in for UnityEngine.AssetBundleCreateRequest: the bundle is loaded at once, so the request is done when made.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            Complete();
        }
    }
}
