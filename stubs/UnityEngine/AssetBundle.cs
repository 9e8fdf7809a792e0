// Stand-in for UnityEngine.AssetBundle: a bundle in the stand-in's own format (AssetFormat); assets are created on first load and kept until Unload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, JsonElement> assets_;
        readonly Dictionary<string, Object> loaded_ = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle(string name, Dictionary<string, JsonElement> assets)
        {
            this.name = name;
            assets_ = assets;
        }

        /// Like the engine, a second bundle of a loaded bundle's name is refused (null).
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            // Bytes that are not JSON of this format throw here, where Unity gives null for data
            // that is not a bundle.
            using (var document = JsonDocument.Parse(binary))
            {
                var name = document.RootElement.GetProperty("name").GetString();
                if (Resources.FindObjectsOfTypeAll<AssetBundle>().Any(loaded => loaded.name == name))
                {
                    Debug.LogError("The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
                var bundle = new AssetBundle(name, AssetFormat.ReadAssets(document.RootElement));
                Resources.loaded_.Add(bundle);
                return bundle;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(LoadFromMemory(binary));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        /// Lower-case paths, as the engine gives them.
        public string[] GetAllAssetNames()
        {
            return assets_.Keys.Select(path => path.ToLowerInvariant()).ToArray();
        }

        /// <summary>
        /// Only the asset's full path in the bundle is looked up here, ignoring case; Unity also
        /// finds an asset by its bare name.
        /// </summary>
        public Object LoadAsset(string name)
        {
            Object asset;
            if (!loaded_.TryGetValue(name, out asset) || asset == null)
            {
                JsonElement entry;
                if (!assets_.TryGetValue(name, out entry))
                {
                    return null;
                }
                asset = AssetFormat.Create(entry, AssetFormat.NameOf(name));
                loaded_[name] = asset;
            }
            return asset;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name) as T;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest(LoadAsset(name));
        }

        /// With unloadAllLoadedObjects the assets loaded from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (var asset in loaded_.Values)
                {
                    Resources.UnloadAsset(asset);
                    DestroyImmediate(asset);
                }
            }
            loaded_.Clear();
            Resources.loaded_.Remove(this);
            DestroyImmediate(this);
        }
    }
}
