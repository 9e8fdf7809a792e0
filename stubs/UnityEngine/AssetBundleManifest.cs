// Stand-in for UnityEngine.AssetBundleManifest: each bundle's dependencies, an asset of the platform bundle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        [Serializable]
        public class Bundle
        {
            public string name_;
            public string[] dependencies_ = new string[0];
        }

        [SerializeField]
        List<Bundle> bundles_ = new List<Bundle>();

        /// All the bundles the named one needs, directly or through others.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var bundle = bundles_.Find(element => element.name_ == assetBundleName);
            return bundle == null ? new string[0] : bundle.dependencies_;
        }
    }
}
