// Stand-in for UnityEngine.Resources: assets in the stand-in's format (AssetFormat), one file "<path><extension>.json" each, under the Resources folder shipped beside the game (GAME_RESOURCES_DIR, else Resources/ in the program's folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads each asset from its JSON file under Root and caches it by file path until UnloadAsset
    /// drops it; Load returns the first file, in ordinal order, whose AssetFormat.NameOf name
    /// matches and whose asset fits the type.
    /// </summary>
    public static class Resources
    {
        /// Assets loaded from Resources or bundles, and the bundles, until unloaded.
        internal static readonly List<Object> loaded_ = new List<Object>();
        static readonly Dictionary<string, Object> byFile_ = new Dictionary<string, Object>();

        static string Root
        {
            get { return Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        static Object LoadFile(string file)
        {
            Object asset;
            if (!byFile_.TryGetValue(file, out asset) || asset == null)
            {
                using (var document = JsonDocument.Parse(File.ReadAllBytes(file)))
                {
                    asset = AssetFormat.Create(document.RootElement, AssetFormat.NameOf(Path.GetFileNameWithoutExtension(file)));
                }
                byFile_[file] = asset;
            }
            return asset;
        }

        static IEnumerable<string> Files(string directory, string name, SearchOption option)
        {
            return Directory.Exists(directory)
                ? Directory.GetFiles(directory, name + ".json", option).OrderBy(file => file, StringComparer.Ordinal)
                : Enumerable.Empty<string>();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var full = Path.Combine(Root, path);
            var name = Path.GetFileName(full);
            return Files(Path.GetDirectoryName(full), name + ".*", SearchOption.TopDirectoryOnly)
                .Where(file => AssetFormat.NameOf(Path.GetFileNameWithoutExtension(file)) == name)
                .Select(LoadFile).FirstOrDefault(systemTypeInstance.IsInstanceOfType);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// Every asset of type T in the folder and the folders under it.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Files(Path.Combine(Root, path), "*", SearchOption.AllDirectories).Select(LoadFile).OfType<T>().ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var scene = EngineLoop.objects_.SelectMany(go => go.components_.Cast<Object>().Prepend(go));
            return scene.Concat(loaded_).Where(o => o != null && type.IsInstanceOfType(o)).Distinct().ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        }

        /// The asset is forgotten: a later load reads it again.
        public static void UnloadAsset(Object assetToUnload)
        {
            loaded_.Remove(assetToUnload);
            foreach (var file in byFile_.Where(pair => ReferenceEquals(pair.Value, assetToUnload)).Select(pair => pair.Key).ToArray())
            {
                byFile_.Remove(file);
            }
        }

        /// <summary>
        /// Unlike Unity, which frees unreferenced assets over later frames, this completes at once
        /// and frees nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        /// An empty asset of the type (no built-in content ships).
        public static Object GetBuiltinResource(Type type, string path)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }
    }
}
