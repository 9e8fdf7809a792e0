/*
 * Resolves Resources-style paths to asset bundle entries through an AssetBundleMap and loads
 * single assets, whole directories and scenes through AssetBundleManager. Each object that loads
 * and converts successfully has its instance ID recorded under its bundle index. When an unload
 * reports the bundle as removed, those IDs are dropped from ResourceLoader.cache_. Main scene
 * changes go through nested IScene objects: the current scene's onExit unloads its bundles, then
 * the new scene's onEntry loads its bundles in sequence and finally the Unity scene. Set the map
 * through the AssetBundleMap property before use, because only the generic Load checks it for
 * null.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using UniRx;
using UnityEngine.SceneManagement;

namespace ResourceLoaders
{
    internal class AssetBundleCore : ICore
    {
        /// <summary>
        /// Translates source paths into file entries (bundle index plus path inside the bundle) and
        /// converts bundle indices to and from names.
        /// </summary>
        private AssetBundleMap map_ = null;
        
        /// <summary>
        /// Starts as a NoneScene so the first LoadMainScene call has a scene to exit.
        /// </summary>
        private IScene scene_ = new NoneScene();

        /// <summary>
        /// Bundle index mapped to the instance IDs of objects loaded from that bundle;
        /// OnUnloadAssetBundle reads it to purge the shared cache.
        /// </summary>
        private Dictionary<int, HashSet<int>> bundleInstanceIDs_ = new Dictionary<int, HashSet<int>>();

        public AssetBundleCore() { }

        /// <summary>
        /// Unloads every loaded bundle whose name contains "character-", except the two exact names
        /// "character-icon" and "character-sd". For example, "character-001" is unloaded and
        /// "character-icon" is kept.
        /// </summary>
        public static void UnloadCharacters(AssetBundleCore context)
        {
            string[] characterBundles = AssetBundleManager.LoadedAssetBundleName()
                .Where(source => source.Contains("character-") && !(source == "character-icon" || source == "character-sd")).ToArray();

            foreach(var bundleName in characterBundles)
            {
                context.UnloadAssetBundle(bundleName);
            }
        }

        /// <summary>
        /// Returns the raw object, or null when the path is not in the map; unlike the generic
        /// overload, it records no instance ID and does not convert the type.
        /// </summary>
        public Object Load(string resourcesPath)
        {
            Object resource = null;

            string path = AssetBundleMap.Resources2AssetBundleSourceDir(resourcesPath);
            AssetBundleMap.File fileInfo = map_.Name2FileInfo(path);

            if (fileInfo != null)
            {
                resource = AssetBundleManager.LoadAsset(map_.AssetBundleIndex2AssetBundleName(fileInfo.assetBundleIndex_), fileInfo.path_);
            }

            return resource;
        }

        public void AddBundleInstanceID(int bundleIndex, int instanceID)
        {
            HashSet<int> instanceIDs = null;

            if (!bundleInstanceIDs_.TryGetValue(bundleIndex, out instanceIDs))
            {
                instanceIDs = new HashSet<int>();
                bundleInstanceIDs_.Add(bundleIndex, instanceIDs);
            }

            instanceIDs.Add(instanceID);
        }
        
        /// <summary>
        /// The unload runs inside AssetBundleManager, which calls OnUnloadAssetBundle and passes
        /// the remove flag to it.
        /// </summary>
        public void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects = true)
        {
            AssetBundleManager.UnloadAssetBundle(assetBundleName, unloadAllLoadedObjects, OnUnloadAssetBundle);
        }

        /// <summary>
        /// When remove is true, it maps the bundle name back to its index and evicts each object
        /// recorded for that index from the shared cache. The ID set itself stays in
        /// bundleInstanceIDs_.
        /// </summary>
        private void OnUnloadAssetBundle(string assetBundleName, bool remove)
        {
            if (remove)
            {
                int index = map_.AssetBundleName2AssetBundleIndex(assetBundleName);

                HashSet<int> instanceIDs = null;

                if (bundleInstanceIDs_.TryGetValue(index, out instanceIDs))
                {
                    foreach (var instanceID in instanceIDs)
                    {
                        ResourceLoader.cache_.Remove(instanceID);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null if the map is unset, if the path is not mapped, or if the object cannot be
        /// converted to T. Conversion can take a component from a GameObject or switch between
        /// Sprite and Texture2D.
        /// </summary>
        public T Load<T>(string resourcesPath) where T : Object
        {
            if (map_ == null)
            {
                return null;
            }

            T result = null;

            string path = AssetBundleMap.Resources2AssetBundleSourceDir(resourcesPath);

            var fileInfo = map_.Name2FileInfo(path);

            if (fileInfo != null)
            {
                Object obj = AssetBundleManager.LoadAsset(map_.AssetBundleIndex2AssetBundleName(fileInfo.assetBundleIndex_), fileInfo.path_);

                result = Utility.CastOrGetComponent<T>(obj);

                if (result != null)
                {
                    AddBundleInstanceID(fileInfo.assetBundleIndex_, result.GetInstanceID());
                }
            }

            return result;
        }

        /// <summary>
        /// If the path is not mapped, no load starts and the action is never called. Otherwise the
        /// action runs for each emitted object, and receives null when the conversion to T fails.
        /// </summary>
        public void LoadAsync<T>(string resourcesPath, System.Action<T> action) where T : Object
        {
            T result = null;

            string path = AssetBundleMap.Resources2AssetBundleSourceDir(resourcesPath);
            var fileInfo = map_.Name2FileInfo(path);

            if (fileInfo != null)
            {
                IObservable<Object> observable = AssetBundleManager.LoadAssetAsync(map_.AssetBundleIndex2AssetBundleName(fileInfo.assetBundleIndex_), fileInfo.path_);

                observable.Subscribe(obj => {
                    result = Utility.CastOrGetComponent<T>(obj);
                    
                    if (result != null)
                    {
                        AddBundleInstanceID(fileInfo.assetBundleIndex_, result.GetInstanceID());
                    }
                    action(result);
                });
            }
        }

        /// <summary>
        /// The results array has one slot per mapped file in the directory, so any slot whose asset
        /// failed to load stays null.
        /// </summary>
        public Object[] LoadAll(string targetDirectory)
        {
            string path = AssetBundleMap.Resources2AssetBundleSourceDir(targetDirectory);
            var fileInfos = map_.Directory2AssetBundleName(path);

            int count = fileInfos.Count;
            Object[] results = new Object[count];

            foreach (var i in Enumerable.Range(0, count))
            {
                results[i] = AssetBundleManager.LoadAsset(map_.AssetBundleIndex2AssetBundleName(fileInfos[i].assetBundleIndex_), fileInfos[i].path_);

                if (results[i] != null)
                {
                    AddBundleInstanceID(fileInfos[i].assetBundleIndex_, results[i].GetInstanceID());
                }
            }

            return results;
        }

        /// <summary>
        /// Files are filtered by extension before loading, so files of other types are skipped
        /// without being loaded. Only non-null converted objects go into the result, so it can be
        /// shorter than the directory listing.
        /// </summary>
        public T[] LoadAll<T>(string targetDirectory) where T : Object
        {
            string path = AssetBundleMap.Resources2AssetBundleSourceDir(targetDirectory);

            var fileInfos = map_.Directory2AssetBundleName(path);

            int count = fileInfos.Count;
            List<T> results = new List<T>();

            foreach (var i in Enumerable.Range(0, count))
            {
                if (MatchExtention(typeof(T), System.IO.Path.GetExtension(fileInfos[i].path_)))
                {
                    var obj = AssetBundleManager.LoadAsset<T>(map_.AssetBundleIndex2AssetBundleName(fileInfos[i].assetBundleIndex_), fileInfos[i].path_);

                    if (obj != null)
                    {
                        T result = Utility.CastOrGetComponent<T>(obj);

                        if (result != null)
                        {
                            results.Add(result);

                            AddBundleInstanceID(fileInfos[i].assetBundleIndex_, result.GetInstanceID());
                        }
                    }
                }
            }

            return results.ToArray();
        }

        /// <summary>
        /// Returns false for any extension not listed, and the comparison is case-sensitive, so
        /// ".PNG" does not match. For ".asset" the type must be a strict subclass of
        /// ScriptableObject, so typeof(ScriptableObject) itself returns false. A ".png" or ".jpeg"
        /// file matches either Texture2D or Sprite.
        /// </summary>
        private static bool MatchExtention(System.Type type, string extention)
        {
            bool result = false;

            // Rule: Special Type and Extention
            switch (extention)
            {
                case ".ogg":
                    {
                        result = type == typeof(AudioClip);
                        break;
                    }

                case ".asset":
                    {
                        result = type.IsSubclassOf(typeof(ScriptableObject));
                        break;
                    }

                case ".prefab":
                    {
                        result = type == typeof(GameObject);
                        break;
                    }

                case ".png":
                case ".jpeg":
                    {
                        result = type == typeof(Texture2D) || type == typeof(Sprite);
                        break;
                    }

                case ".mat":
                    {
                        result = type == typeof(Material);
                        break;
                    }

                case ".bytes":
                    {
                        result = type == typeof(TextAsset);
                        break;
                    }

                case ".anim":
                    {
                        result = type == typeof(AnimationClip);
                        break;
                    }

                case ".overrideController":
                    {
                        result = type == typeof(AnimatorOverrideController);
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Does nothing if the map has no scene entry for nameOrPath.
        /// </summary>
        public void LoadScene(string nameOrPath, LoadSceneMode mode)
        {
            AssetBundleMap.File fileInfo = map_.GetSceneFile(nameOrPath);

            if (fileInfo != null)
            {
                AssetBundleManager.LoadScene(map_.AssetBundleIndex2AssetBundleName(fileInfo.assetBundleIndex_), fileInfo.path_, mode);
            }
        }

        /// <summary>
        /// If no scene entry exists, it returns a single-Unit observable, so callers can still
        /// subscribe and continue.
        /// </summary>
        public IObservable<Unit> LoadSceneAsync(string nameOrPath, LoadSceneMode mode)
        {
            IObservable<Unit> observable = Observable.ReturnUnit();

            AssetBundleMap.File fileInfo = map_.GetSceneFile(nameOrPath);

            if (fileInfo != null)
            {
                observable = AssetBundleManager.LoadSceneAsync(map_.AssetBundleIndex2AssetBundleName(fileInfo.assetBundleIndex_), fileInfo.path_, mode);
            }

            return observable;
        }

        /// <summary>
        /// The previous scene's onExit runs before the new scene is stored and its onEntry is
        /// called. The returned observable is the new scene's bundle-and-scene load chain.
        /// </summary>
        public IObservable<Unit> LoadMainScene(MainScene mainScene, LoadSceneMode mode)
        {
            IScene scene = null;

            switch (mainScene)
            {
                case MainScene.Title:
                    scene = new TitleScene(this);
                    break;

                case MainScene.Menu:
                    scene = new MenuScene(this);
                    break;

                case MainScene.Game:
                    scene = new GameScene(this);
                    break;
            }

            if(scene_ != null)
            {
                scene_.onExit();
            }
            scene_ = scene;

            return scene_.onEntry();
        }

        /// <summary>
        /// Returns false when the path is not mapped; otherwise the result comes from
        /// AssetBundleManager for the resolved bundle and path.
        /// </summary>
        public bool Exist(string resourcesPath)
        {
            bool result = false;

            string path = AssetBundleMap.Resources2AssetBundleSourceDir(resourcesPath);

            var fileInfo = map_.Name2FileInfo(path);

            if (fileInfo != null)
            {
                result = AssetBundleManager.ExistAsset(map_.AssetBundleIndex2AssetBundleName(fileInfo.assetBundleIndex_), fileInfo.path_);
            }

            return result;
        }

        /// <summary>
        /// The setter only replaces the reference; it does not clear bundleInstanceIDs_ or the
        /// scene state.
        /// </summary>
        public AssetBundleMap AssetBundleMap
        {
            get { return map_; }
            set
            {
                if (map_ != value)
                {
                    map_ = value;
                }
            }
        }

        /// <summary>
        /// Unloads through Resources.UnloadAsset and ignores null.
        /// </summary>
        public void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload != null)
            {
                Resources.UnloadAsset(assetToUnload);
            }
        }

        /// <summary>
        /// Finds the file entry by bundle name and asset name, and registers obj in the given cache
        /// under that entry's source path.
        /// </summary>
        public void AddCache(Cache cache, string assetBundleName, string assetName, Object obj)
        {
            var fileInfo = map_.AssetBundleFileInfo(assetBundleName, assetName);

            cache.AddAtFile(fileInfo.path_, obj);
        }

        /// <summary>
        /// Title scene entry and exit. The "font" bundle is loaded on entry but is not unloaded on
        /// exit.
        /// </summary>
        public class TitleScene : IScene
        {
            private AssetBundleCore context_ = null;

            public TitleScene(AssetBundleCore context)
            {
                this.context_ = context;
            }

            public IObservable<Unit> onEntry()
            {
                // Last makes each step wait for the final value of the previous load before
                // SelectMany starts the next one. The order is: font, title, title-scene, then the
                // "Title" scene as a single load.
                return AssetBundleManager.LoadAssetBundleAsync("font").Last()
                    .SelectMany(_ => AssetBundleManager.LoadAssetBundleAsync("title"))
                .Last()
                .Concat()
                    .SelectMany(_ => AssetBundleManager.LoadAssetBundleAsync("title-scene"))
                .Concat()
                .Last()
                    .SelectMany(_ => ResourceLoader.LoadSceneAsync("Title", LoadSceneMode.Single))
                .Concat()
                .Last();
            }

            /// <summary>
            /// Unloads in reverse of the load order; character bundles are not touched here.
            /// </summary>
            public void onExit()
            {
                this.context_.UnloadAssetBundle("title-scene");
                this.context_.UnloadAssetBundle("title");
            }
        }

        /// <summary>
        /// Menu scene entry and exit, using the "menu" and "menu-scene" bundles and the Unity scene
        /// "Menu".
        /// </summary>
        public class MenuScene : IScene
        {
            private AssetBundleCore context_ = null;

            public MenuScene(AssetBundleCore context)
            {
                this.context_ = context;
            }

            public IObservable<Unit> onEntry()
            {
                return AssetBundleManager.LoadAssetBundleAsync("menu").Last()
                    .SelectMany(_ => AssetBundleManager.LoadAssetBundleAsync("menu-scene"))
                .Concat()
                .Last()
                    .SelectMany(_ => ResourceLoader.LoadSceneAsync("Menu", LoadSceneMode.Single))
                .Concat()
                .Last();
            }

            /// <summary>
            /// Character bundles are unloaded first, then the scene bundle, then the base menu
            /// bundle.
            /// </summary>
            public void onExit()
            {
                ResourceLoaders.AssetBundleCore.UnloadCharacters(this.context_);

                this.context_.UnloadAssetBundle("menu-scene");
                this.context_.UnloadAssetBundle("menu");
            }
        }

        /// <summary>
        /// Game scene entry and exit, using the "game" and "game-scene" bundles and the Unity scene
        /// "MapBody".
        /// </summary>
        public class GameScene : IScene
        {
            private AssetBundleCore context_ = null;

            public GameScene(AssetBundleCore context)
            {
                this.context_ = context;
            }

            /// <summary>
            /// Loads "game", then "game-scene", then replaces the current scene with "MapBody".
            /// Each step waits for the previous stream's last value.
            /// </summary>
            public IObservable<Unit> onEntry()
            {
                return AssetBundleManager.LoadAssetBundleAsync("game").Last()
                    .SelectMany(_ => AssetBundleManager.LoadAssetBundleAsync("game-scene"))
                .Concat()
                .Last()
                    .SelectMany(_ => ResourceLoader.LoadSceneAsync("MapBody", LoadSceneMode.Single))
                .Concat()
                .Last();
            }

            /// <summary>
            /// Same order as the menu exit: character bundles, then "game-scene", then "game".
            /// </summary>
            public void onExit()
            {
                ResourceLoaders.AssetBundleCore.UnloadCharacters(this.context_);

                this.context_.UnloadAssetBundle("game-scene");
                this.context_.UnloadAssetBundle("game");
            }
        }
    }
}
