/*
 * Resource loading backend. It loads assets synchronously, by callback and in bulk by directory,
 * and loads scenes either blocking or as observables. It also checks whether an asset exists,
 * unloads assets, and adds loaded objects to a cache under bundle and asset names. Its
 * AssetBundleMap can be read and replaced.
 */
using System;
using UniRx;
using UnityEngine.SceneManagement;

namespace ResourceLoaders
{
	interface ICore
	{
		UnityEngine.Object Load(string path);
		T Load<T>(string path) where T : UnityEngine.Object;
		void LoadAsync<T>(string path, System.Action<T> action) where T : UnityEngine.Object;
		UnityEngine.Object[] LoadAll(string targetDirectory);
		T[] LoadAll<T>(string targetDirectory) where T : UnityEngine.Object;
		void LoadScene(string nameOrPath, LoadSceneMode mode);
		bool Exist(string path);
		IObservable<Unit> LoadSceneAsync(string nameOrPath, LoadSceneMode mode);
		IObservable<Unit> LoadMainScene(MainScene scene, LoadSceneMode mode);

		AssetBundleMap AssetBundleMap { get; set; }
		void UnloadAsset(UnityEngine.Object assetToUnload);

		void AddCache(Cache cache, string assetBundleName, string assetName, UnityEngine.Object obj);
	}
}
