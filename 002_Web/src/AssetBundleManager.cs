/*
 * Keeps asset bundles on disk and in memory: it downloads changed bundles into a local cache, then
 * loads bundles, their dependencies, assets and scenes when asked. PreLoad must run first. It
 * reads the built-in property list and asset map from StreamingAssets, loads the manifest used for
 * dependency lookups, and registers built-in and already cached files in cahceds_.
 * SetupDownloadData then runs a download stream, normally one built by DownloadFromServer, and
 * reloads the manifest, the asset map and a fixed set of bundles. Loads and unloads share loaded_,
 * where each LoadedAssetBundle holds a reference count that load requests raise and unloads lower.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UniRx;
using Salient.Web;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public static class AssetBundleManager
{
	/// <summary>
	/// Combines per-file progress into one fraction of all bytes, weighted by each file's size, and
	/// passes it to a callback.
	/// </summary>
	public class DownloadProgress
	{
		/// <summary>
		/// Tags each report with the file's index so the parent can tell which file's share to
		/// update.
		/// </summary>
		private class WebProgress : IProgress<float>
		{
			private readonly int no_;

			private readonly DownloadProgress parent_;

			public WebProgress(DownloadProgress parent, int no)
			{
				parent_ = parent;
				no_ = no;
			}

			public void Report(float value)
			{
				parent_.OnReport(no_, value);
			}
		}

		private long totalFileSize_;

		private long complateSize_;

		private long[] sizes_;

		private long[] currentSizes_;

		private readonly Action<float> callback_;

		/// <summary>
		/// sizes_ follows the order of fact.File, so the index given to CreateWeb must be the
		/// file's position in that list. Aggregate has no seed here, so an empty file list throws.
		/// </summary>
		public DownloadProgress(DraraRenDownloadList fact, Action<float> callback)
		{
			sizes_ = (from source in fact.File
				select source.FileSize).ToArray();
			currentSizes_ = new long[sizes_.Length];
			totalFileSize_ = sizes_.Aggregate((long n, long next) => n + next);
			// A null callback becomes a no-op delegate, so OnReport never needs a null check.
			callback_ = ((callback != null) ? callback : ((Action<float>)delegate
			{
			}));
		}

		/// <summary>
		/// Same setup as the other constructor, built from files_ so indices match the loop in
		/// DownloadByVulcan.
		/// </summary>
		public DownloadProgress(AssetBundleProperty fact, Action<float> callback)
		{
			sizes_ = (from source in fact.files_
				select source.size_).ToArray();
			currentSizes_ = new long[sizes_.Length];
			totalFileSize_ = sizes_.Aggregate((long n, long next) => n + next);
			callback_ = ((callback != null) ? callback : ((Action<float>)delegate
			{
			}));
		}

		/// <summary>
		/// Example: files of 100 and 300 bytes, and file 1 reports 0.5. Its current size becomes
		/// 150, and the callback receives 150 / 400 = 0.375.
		/// </summary>
		public void OnReport(int no, float value)
		{
			// Each report overwrites that file's last value instead of adding to it, so repeated
			// reports never double count.
			currentSizes_[no] = (long)((float)sizes_[no] * value);
			callback_((float)currentSizes_.Sum() / (float)totalFileSize_);
		}

		public IProgress<float> CreateWeb(int no)
		{
			return new WebProgress(this, no);
		}
	}

	/// <summary>
	/// One bundle file that can be loaded, located at localPath_, either straight from disk or
	/// after decryption.
	/// </summary>
	public class CachedFile
	{
		private static bool enableLoad_;

		public string name_;

		public string localPath_;

		public byte[] hash_;

		/// <summary>
		/// True means the file is read directly with LoadFromFile. False means its bytes are read,
		/// decrypted, and then loaded from memory.
		/// </summary>
		public bool fromFile_;

		public AssetBundleProperty.FileType type_;

		/// <summary>
		/// Holds the shared load while it is in flight, so concurrent callers join the same load
		/// instead of starting a second one.
		/// </summary>
		private IConnectableObservable<LoadedAssetBundle> loadAssetBundleAsync_;

		private Subject<LoadedAssetBundle> subject_ = new Subject<LoadedAssetBundle>();

		/// <summary>
		/// Runs only while playing. Each fixed update sets enableLoad_, and each end of frame
		/// clears it.
		/// </summary>
		static CachedFile()
		{
			if (Application.isPlaying)
			{
				(from _ in Observable.EveryFixedUpdate()
				select _).Do(delegate
				{
					enableLoad_ = true;
				}).Subscribe<long>();
				(from _ in Observable.EveryEndOfFrame()
				select _).Do(delegate
				{
					enableLoad_ = false;
				}).Subscribe<long>();
			}
		}

		public CachedFile(string name, string localPath, byte[] hash, AssetBundleProperty.FileType type)
		{
			name_ = name;
			localPath_ = localPath;
			type_ = type;
		}

		public static void dummy()
		{
		}

		public static void CreateTargetDirectory(bool encrypt)
		{
			string cachePath = AssetBundleUtility.GetCachePath(encrypt);
			if (!Directory.Exists(cachePath))
			{
				Directory.CreateDirectory(cachePath);
			}
        }

		public static bool Exists(string localPath)
		{
			return File.Exists(localPath);
		}

		/// <summary>
		/// Searches every AssetBundle Unity currently holds for one with this name, so a bundle
		/// already in memory is reused and not loaded again.
		/// </summary>
		private AssetBundle LoadedRawAssetBundle()
		{
			return (from element in Resources.FindObjectsOfTypeAll<AssetBundle>()
			where element.name == name_
			select element).FirstOrDefault();
		}

		/// <summary>
		/// Synchronous load. It returns the already loaded bundle if there is one; otherwise it
		/// decrypts the bytes or loads from file, depending on fromFile_.
		/// </summary>
		private AssetBundle Load(string localPath)
		{
			AssetBundle assetBundle = LoadedRawAssetBundle();
            if (assetBundle == null)
			{
                if (!fromFile_)
				{
                    byte[] array = File.ReadAllBytes(localPath);
                    array = AssetBundleUtility.Decrypt(array);
                    assetBundle = AssetBundle.LoadFromMemory(array);
                }
                else 
				{
                    assetBundle = AssetBundle.LoadFromFile(localPath);
                }
			}
			return assetBundle;
		}

		/// <summary>
		/// Asynchronous form of Load. The result stream yields the bundle, or whatever Unity's load
		/// request returns for it.
		/// </summary>
		private IObservable<AssetBundle> LoadAsync(string localPath)
		{
			IObservable<AssetBundle> result = null;
			AssetBundle loaded = LoadedRawAssetBundle();
			if (loaded == null)
			{
                if (!fromFile_)
				{
                    if (!localPath.Contains("jar:"))
                    {
                        localPath = "file://" + localPath;
                    }
					// Decryption runs on a worker through Observable.Start and is then moved back
					// to the main thread, because Unity's load calls must run there.
					result = Observable.Concat(Observable.SelectMany<byte[], AssetBundle>(Observable.Concat(Observable.SelectMany<byte[], byte[]>(ObservableWWW.GetAndGetBytes(localPath, null, null), (byte[] bytes) => Observable.ObserveOnMainThread<byte[]>(Observable.Start<byte[]>(() => AssetBundleUtility.Decrypt(bytes)))), new IObservable<byte[]>[0]), delegate(byte[] bytes)
					{
						// Checks again after decryption, because another load of the same name may
						// have finished while this one was decrypting.
						loaded = LoadedRawAssetBundle();
						if (loaded == null)
						{
							return Observable.Select<AsyncOperation, AssetBundle>(AssetBundle.LoadFromMemoryAsync(bytes).AsObservable(), (AsyncOperation op) => (op as AssetBundleCreateRequest).assetBundle);
						}
						return Observable.Return<AssetBundle>(loaded);
					}), new IObservable<AssetBundle>[0]);
				}
                else 
				{
                    // Last waits for the load request to finish before reading its assetBundle.
                    result = Observable.Select<AsyncOperation, AssetBundle>(Observable.Last<AsyncOperation>(AssetBundle.LoadFromFileAsync(localPath).AsObservable()), delegate(AsyncOperation asyncOp)
					{
						AssetBundleCreateRequest assetBundleCreateRequest = asyncOp as AssetBundleCreateRequest;
						return assetBundleCreateRequest.assetBundle;
					});
				}
			}
			else 
			{
				result = Observable.Return<AssetBundle>(loaded);
			}
			return result;
		}

		public LoadedAssetBundle LoadAssetBundle()
		{
			return new LoadedAssetBundle(name_, Load(localPath_));
		}

		/// <summary>
		/// PublishLast with an immediate Connect starts the load now and replays its one result to
		/// every subscriber, including late ones.
		/// </summary>
		public IObservable<LoadedAssetBundle> LoadAssetBundleAsync()
		{
			IConnectableObservable<LoadedAssetBundle> connectable = loadAssetBundleAsync_;
			if (connectable == null)
			{
				subject_ = new Subject<LoadedAssetBundle>();
				connectable = LoadAsync(localPath_).Select(delegate(AssetBundle assetBundle)
				{
					LoadedAssetBundle result = null;
					if (assetBundle != null)
					{
						result = new LoadedAssetBundle(name_, assetBundle);
					}
					return result;
				}).Finally(delegate
				{
					// Clearing the field once the load ends lets a later call start a fresh load.
					loadAssetBundleAsync_ = null;
				}).PublishLast();
				loadAssetBundleAsync_ = connectable;
				connectable.Connect();
			}
			return connectable;
		}

		/// <summary>
		/// Writes the bytes under the cache path on a worker thread and signals on the main thread
		/// when done.
		/// </summary>
		public static IObservable<Unit> Save(byte[] bytes, AssetBundleProperty.FileInfo fileInfo)
		{
			string cachePath = Path.Combine(AssetBundleUtility.GetCachePath(AssetBundleManager.config_.encrypt_), fileInfo.name_);
			return Observable.ObserveOnMainThread<Unit>(Observable.Start(delegate
			{
				File.WriteAllBytes(cachePath, bytes);
			})).DoOnCompleted(delegate
			{
			});
		}

		/// <summary>
		/// Unescapes the URL and retries the fetch up to retryCount_ times, reporting progress
		/// along the way, then saves the bytes under fileInfo's name.
		/// </summary>
		public static IObservable<Unit> DownloadAndSave(string url, IProgress<float> progress, AssetBundleProperty.FileInfo fileInfo)
		{
			return Observable.Concat(Observable.SelectMany<byte[], Unit>(Observable.Retry(ObservableWWW.GetAndGetBytes(WWW.UnEscapeURL(url), null, progress), AssetBundleManager.retryCount_).Catch(delegate(WWWErrorException exception)
			{
				throw exception;
			}), (byte[] bytes) => Save(bytes, fileInfo)), new IObservable<Unit>[0]).DoOnCompleted(delegate
			{
			});
		}
	}

	/// <summary>
	/// A bundle in memory together with the number of outstanding load requests for it.
	/// </summary>
	public class LoadedAssetBundle
	{
		public string name_;

		public AssetBundle assetBundle_;

		public int refCount_;

		public LoadedAssetBundle(string name, AssetBundle assetBundle)
		{
			name_ = name;
			assetBundle_ = assetBundle;
			// The load that creates the entry counts as its first reference.
			refCount_ = 1;
		}

		/// <summary>
		/// Lowers the count and unloads only when it reaches zero. Returns true only when Unity's
		/// Unload was actually called, which is what tells the caller to drop the entry from
		/// loaded_.
		/// </summary>
		public bool Unload(bool unloadAllLoadedObjects)
		{
			bool result = false;
			refCount_--;
			if (refCount_ <= 0 && assetBundle_ != null && assetBundle_.name != "null")
			{
                assetBundle_.Unload(unloadAllLoadedObjects);
				result = true;
			}
			return result;
		}
	}

	public struct PathAndObject
	{
		public string path_;

		public UnityEngine.Object object_;
	}

	/// <summary>
	/// Number of retries DownloadAndSave allows for each file fetch.
	/// </summary>
	private static int retryCount_;

	/// <summary>
	/// Files known to be loadable, each with its name and local path. Lookups use Find and take the
	/// first entry with a matching name.
	/// </summary>
	private static List<CachedFile> cahceds_;

	/// <summary>
	/// Bundles currently in memory, with their reference counts.
	/// </summary>
	private static List<LoadedAssetBundle> loaded_;

	/// <summary>
	/// A clone made with Instantiate, so changes to it never touch the source config asset.
	/// </summary>
	private static AssetBundleConfig config_;
	private static AssetBundleManifest manifest_;
	private static AssetBundleProperty property_;


	public static int RetryCount
	{
		get
		{
			return retryCount_;
		}
	}

	/// <summary>
	/// False while SetupDownloadData runs. That method checks it to refuse starting again.
	/// </summary>
	public static bool Idle { get; private set; }

	public static bool Simulation
	{
		get
		{
			return config_.simulation_;
		}
	}

	public static AssetBundleProperty Property
	{
		get
		{
			return property_;
		}
	}

	static AssetBundleManager()
	{
		retryCount_ = 10;
		cahceds_ = new List<CachedFile>();
		loaded_ = new List<LoadedAssetBundle>();
		Idle = true;
		config_ = UnityEngine.Object.Instantiate<AssetBundleConfig>(AssetBundleConfig.Get());
		if (Application.isPlaying)
		{
			// The cached property list is read only while playing, so property_ stays null in edit
			// mode.
			property_ = AssetBundleProperty.GetOrCreateFromFile(AssetBundleProperty.GetCachePath(config_.encrypt_), config_.encrypt_);
		}
		// Calling any static member of CachedFile runs its static constructor now, which starts
		// the per-frame updates of enableLoad_.
		CachedFile.dummy();
	}

	/// <summary>
	/// With ConditionalAttribute, calls to this method are compiled away unless UNITY_EDITOR is
	/// defined. It empties loaded_ without touching reference counts and unloads every named bundle
	/// Unity holds.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void UnloadAllInResources(bool unloadAllLoadedObjects)
	{
        loaded_.Clear();
        AssetBundle[] array = Resources.FindObjectsOfTypeAll<AssetBundle>();
        foreach (AssetBundle assetBundle in array)
        {
            if (!string.IsNullOrEmpty(assetBundle.name))
            {
                assetBundle.Unload(unloadAllLoadedObjects);
            }
        }
    }

	public static string StreamingPathCombine(string path)
	{
		return Path.Combine(AssetBundleUtility.GetStreamingAssets(), path);
	}

	/// <summary>
	/// Reads the property file shipped in StreamingAssets through WWW, which can read it even when
	/// it sits inside an archive.
	/// </summary>
	private static IObservable<AssetBundleProperty> LoadBuildinProperty()
	{
		IObservable<AssetBundleProperty> result = null;
		string streamPath = StreamingPathCombine(AssetBundleProperty.AssetName);
		result = Observable.Select<byte[], AssetBundleProperty>(ObservableWWW.GetAndGetBytes(streamPath, null, null), (byte[] bytes) => AssetBundleProperty.GetFromMemory(bytes, true));
		return result;
	}

	private static IObservable<T> LoadLocalAsset<T>(string assetBundleName, string path) where T : UnityEngine.Object
	{
		IObservable<T> result = null;
			result = AssetBundleManager.LoadAssetAsync<T>(assetBundleName, path);
		return result;
	}

	/// <summary>
	/// The steps depend on each other's order. The built-in property names the platform manifest
	/// bundle and premap. The premap map sets fromFile_ for the other built-in files. The manifest
	/// is needed before dependency lookups work. Downloaded cache files are registered last.
	/// </summary>
	public static IEnumerator PreLoad()
	{
		RealTimer timer = new RealTimer();
		{
			AssetBundleUtility.Obfuscate.Dummy();
			AssetBundleProperty buildinProperty = null;
			// Each yield waits for the stream's last value before the coroutine continues.
			yield return Observable.Last<AssetBundleProperty>(LoadBuildinProperty()).Do(delegate(AssetBundleProperty p)
			{
				buildinProperty = p;
			}).StartAsCoroutine<AssetBundleProperty>(default(CancellationToken));
			AssetBundleConfig config = AssetBundleConfig.Get();
			AssetBundleProperty.FileInfo manufestMapFile = buildinProperty.files_.FirstOrDefault((AssetBundleProperty.FileInfo element) => element.name_ == AssetBundleUtility.GetPlatformName());
			if (manufestMapFile == null)
			{
				throw new Exception(AssetBundleUtility.GetPlatformName() + "がみつからない");
			}
			// Both required files point at StreamingAssets. A missing one throws, because nothing
			// later can resolve without them.
			cahceds_.Add(new CachedFile(manufestMapFile.name_, Path.Combine(AssetBundleUtility.GetStreamingAssets(), manufestMapFile.name_), manufestMapFile.hash256_, manufestMapFile.fileType_));
			AssetBundleProperty.FileInfo preMapFile = buildinProperty.files_.FirstOrDefault((AssetBundleProperty.FileInfo element) => element.name_ == "premap");
			if (preMapFile == null)
			{
				throw new Exception("premapがみつからない");
			}
			cahceds_.Add(new CachedFile(preMapFile.name_, Path.Combine(AssetBundleUtility.GetStreamingAssets(), preMapFile.name_), preMapFile.hash256_, preMapFile.fileType_));
			ResourceLoader.AssetBundleMap = null;
			// While manifest_ is still null, LoadAssetBundleAsync resolves no dependencies, so
			// only premap itself is loaded here.
			yield return Observable.Last<AssetBundleMap>(LoadLocalAsset<AssetBundleMap>("premap", "Assets/AssetBundleSources/PreAssetsMap.asset")).Do(delegate(AssetBundleMap loaded)
			{
				if (loaded == null)
				{
					throw new NullReferenceException("map_がみつかりませんでした");
				}
                loaded.Apply();
				ResourceLoader.AssetBundleMap = loaded;
			}).StartAsCoroutine<AssetBundleMap>(default(CancellationToken));
			using (List<AssetBundleProperty.FileInfo>.Enumerator enumerator = buildinProperty.files_.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AssetBundleProperty.FileInfo fileInfo = enumerator.Current;
					// Skips the two files registered above, so each built-in name is added only
					// once.
					if (cahceds_.FirstOrDefault((CachedFile e) => e.name_ == fileInfo.name_) == null)
					{
						CachedFile cacheFile = new CachedFile(fileInfo.name_, Path.Combine(AssetBundleUtility.GetStreamingAssets(), fileInfo.name_), fileInfo.hash256_, fileInfo.fileType_);
						cahceds_.Add(cacheFile);
						// Built-in files not listed in the map keep fromFile_ false and are
						// decrypted when loaded.
						AssetBundleMap.AssetBundle assetBundle = ResourceLoader.AssetBundleMap.assetBundles_.FirstOrDefault((AssetBundleMap.AssetBundle element) => element.name_ == fileInfo.name_);
						if (assetBundle != null)
						{
							cacheFile.fromFile_ = assetBundle.fromFile_;
						}
					}
				}
			}
		}
		// Loads the manifest object from the platform bundle registered earlier. Every dependency
		// lookup below and in later loads uses it.
		yield return Observable.Last<AssetBundleManifest>(LoadLocalAsset<AssetBundleManifest>(AssetBundleUtility.GetPlatformName(), "assetbundlemanifest")).Do(delegate(AssetBundleManifest loaded)
		{
			if (loaded == null)
			{
				throw new NullReferenceException("マニュフェストがみつかりませんでした");
			}
			manifest_ = loaded;
		}).StartAsCoroutine<AssetBundleManifest>(default(CancellationToken));
		// Unloading with false frees the bundle but keeps the manifest object alive. Removing its
		// CachedFile means later lookups of that name resolve to a downloaded copy instead.
		UnloadAssetBundle(AssetBundleUtility.GetPlatformName(), false, null);
		cahceds_.RemoveAll((CachedFile e) => e.name_ == AssetBundleUtility.GetPlatformName());
		// These loads come after manifest_ is set, so their dependencies are loaded too.
		yield return LoadAssetBundleAsync("static-common").StartAsCoroutine<AssetBundle>(default(CancellationToken));
		yield return LoadAssetBundleAsync("font").StartAsCoroutine<AssetBundle>(default(CancellationToken));
		// Only files of the cached property list that exist on disk are registered. A listed file
		// missing from disk is skipped.
		foreach (AssetBundleProperty.FileInfo fileInfo2 in property_.files_)
		{
			string pathpath = Path.Combine(AssetBundleUtility.GetCachePath(config_.encrypt_), fileInfo2.name_);
			if (File.Exists(pathpath))
			{
				CachedFile cacheFile2 = new CachedFile(fileInfo2.name_, pathpath, fileInfo2.hash256_, fileInfo2.fileType_);
				cahceds_.Add(cacheFile2);
			}
		}
		MixedTextMasterData.LoadFromBuildin();
    }

	public static IObservable<Unit> DownloadFromServer(IObservable<AssetBundleProperty> propertyRequest, Action<float> callback = null)
	{
		return DownloadByVulcan(propertyRequest, callback);
	}

	/// <summary>
	/// Does nothing while a previous run has not finished. Bundles in the fixed list are unloaded
	/// first, including their objects, so that updated files replace them. The manifest, those
	/// bundles and the main asset map are then loaded again.
	/// </summary>
	public static IEnumerator SetupDownloadData(IObservable<Unit> downloaderFromServer)
	{
		if (Idle)
		{
			Idle = false;
            string[] always = new string[]
			{
                "master-data",
                "equip",
				"character-icon",
				"character-sd",
				"common",
                "common-scene",
			};
			// Unloads in the reverse of the order in which they are loaded below.
			foreach(string n in always.Reverse())
			{
                UnloadAssetBundle(n, true);
			}

			RealTimer timer = new RealTimer();

            CachedFile.CreateTargetDirectory(config_.encrypt_);

			yield return downloaderFromServer.StartAsCoroutine();

            // Loaded synchronously from the platform bundle registered by the download or by
            // PreLoad.
            AssetBundleManager.manifest_ = LoadAsset<AssetBundleManifest>(AssetBundleUtility.GetPlatformName(), "assetbundlemanifest");
            if (manifest_ == null)
            {
                throw new System.Exception();
            }

            foreach (string name in always)
            {
                yield return LoadAssetBundle(name);
            }
            AssetBundleMap map = LoadAsset<AssetBundleMap>("assetsmap", "Assets/AssetBundleSources/AssetsMap.asset");
            if (map == null)
            {
                throw new FileNotFoundException("Assets/AssetBundleSources/AssetsMap.assetがみつからない");
            }

            ResourceLoader.AssetBundleMap = map;
            // The map is applied before the download handlers are notified and master text data is
            // reloaded, so both see the new map.
            ResourceLoader.AssetBundleMap.Apply();
            Singleton<AssetDownloadHandlerManager>.Instance.OnDownload();

            MixedTextMasterData.LoadFromMasterData();

            Idle = true;
		}
	}

	public static bool IsLoadedAssetBundle(string assetBundleName)
	{
        return loaded_.Find((LoadedAssetBundle element) => element.name_ == assetBundleName) != null;
    }

	/// <summary>
	/// Returns null when the file is on disk and its stored hash equals the new one; it only
	/// reports full progress, and the caller drops that file. Otherwise it returns the download
	/// stream, extended to record the new file once the download completes.
	/// </summary>
	private static IObservable<Unit> CreateFromDownloadOrCached(AssetBundleProperty.FileInfo cachedInfo, AssetBundleProperty.FileInfo newInfo, IProgress<float> progress, IObservable<Unit> downloadAndSave)
	{
		IObservable<Unit> result = null;
		string localPath = Path.Combine(AssetBundleUtility.GetCachePath(config_.encrypt_), newInfo.name_);
		// A missing local file or missing cache entry always leads to a download, whatever the
		// hashes.
		if (File.Exists(localPath) && cachedInfo != null && cachedInfo.hash256_.SequenceEqual(newInfo.hash256_))
		{
			progress.Report(1f);
		}
		else
		{
			// After the download completes, the new hash is stored, any old CachedFile with the
			// same name is replaced, and the file is added to property_. The property is saved per
			// batch in MergeStream.
			result = downloadAndSave.DoOnCompleted(delegate
			{
				if (cachedInfo != null)
				{
					cachedInfo.hash256_ = newInfo.hash256_;
				}
				CachedFile cached = new CachedFile(newInfo.name_, localPath, newInfo.hash256_, newInfo.fileType_);
				CachedFile cachedFile = cahceds_.FirstOrDefault((CachedFile e) => cached.name_ == e.name_);
				if (cachedFile != null)
				{
					cahceds_.Remove(cachedFile);
				}
				cahceds_.Add(cached);
				property_.AddFile(newInfo);
            });
		}
		return result;
	}

	
	/// <summary>
	/// Groups download streams into batches. A batch closes at 3 streams or once its files reach
	/// 5,242,880 bytes (5 MiB). Example: files of 4 MiB and 2 MiB close a batch at the second file,
	/// since 6 MiB is over the limit, while three 1 MiB files close it by count.
	/// </summary>
	private static List<IObservable<Unit>> MergeStream(IEnumerable<Pair<AssetBundleProperty.FileInfo, IObservable<Unit>>> sources)
	{
		List<IObservable<Unit>> list = new List<IObservable<Unit>>();
		int num = 3;
		int num2 = 5242880;
		long num3 = 0L;
		List<IObservable<Unit>> list2 = new List<IObservable<Unit>>();
        foreach (Pair<AssetBundleProperty.FileInfo, IObservable<Unit>> item in sources){
			list2.Add(item.Second);
			num3 += item.First.size_;
			if (num <= list2.Count || num2 <= num3)
			{
				// Streams inside a batch run together through Merge. The property list is saved
				// when the whole batch completes.
				list.Add(Observable.Merge(list2).DoOnCompleted(delegate
				{
					property_.Save(AssetBundleProperty.GetCachePath(config_.encrypt_), config_.encrypt_);
				}));
				list2 = new List<IObservable<Unit>>();
				num3 = 0L;
			}
		}
		// Leftover streams that never reached a limit form a final, smaller batch.
		if (0 < list2.Count)
		{
			list.Add(Observable.Merge(list2).DoOnCompleted(delegate
			{
				property_.Save(AssetBundleProperty.GetCachePath(config_.encrypt_), config_.encrypt_);
			}));
		}
		return list;
	}

	/// <summary>
	/// Turns the server's download list into an AssetBundleProperty. DownloadByVulcan later casts
	/// each entry's extend_ back to the server file type to get its URL.
	/// </summary>
	public static IObservable<AssetBundleProperty> DownloadManufestByVulcan(int assetId)
	{
		return Observable.Select<DraraRenDownloadList, AssetBundleProperty>(WebOperator.VulcanDownloadList(assetId), (DraraRenDownloadList source) => {
            AssetBundleProperty assetBundleProperty = new AssetBundleProperty();
            foreach (DraraRenDownloadList.FileInfo file in source.File)
            {
                assetBundleProperty.AddFile(new AssetBundleProperty.FileInfo(file));
            }
            return assetBundleProperty;
        });
    }

	/// <summary>
	/// For each property received, it builds one progress tracker, skips files whose cached copy
	/// matches, and batches the rest. Concat over the flattened batch list runs the batches one
	/// after another.
	/// </summary>
	private static IObservable<Unit> DownloadByVulcan(IObservable<AssetBundleProperty> downloadList, Action<float> callback)
	{
		return Observable.Concat(Observable.SelectMany<AssetBundleProperty, IObservable<Unit>>(downloadList, (AssetBundleProperty propertyFromServer) => {
            DownloadProgress progress = new DownloadProgress(propertyFromServer, callback);
            int num = 0;
            List<Pair<AssetBundleProperty.FileInfo, IObservable<Unit>>> list = new List<Pair<AssetBundleProperty.FileInfo, IObservable<Unit>>>();
            foreach (AssetBundleProperty.FileInfo file in propertyFromServer.files_)
            {
                DraraRenDownloadList.FileInfo vulcanFile = (DraraRenDownloadList.FileInfo)file.extend_;
                // num follows the position in files_, which is the index DownloadProgress gave
                // each size.
                IProgress<float> webProgress = progress.CreateWeb(num++);
                IObservable<Unit> observable = CreateFromDownloadOrCached(property_.GetFileInfo(file.name_), file, webProgress, CachedFile.DownloadAndSave(vulcanFile.URL, webProgress, file));
                if (observable != null)
                {
                    list.Add(Pair.Make<AssetBundleProperty.FileInfo, IObservable<Unit>>(file, observable));
                }
            }
            return MergeStream(list);
        }));
	}

    /// <summary>
    /// Loads the bundle and its dependencies synchronously, which adds a reference the caller must
    /// release with UnloadAssetBundle. A missing bundle throws FileNotFoundException.
    /// </summary>
    public static UnityEngine.Object LoadAsset(string assetBundleName, string assetPath)
	{
        AssetBundle assetBundle = LoadAssetBundle(assetBundleName);
        if (assetBundle == null)
		{
			throw new FileNotFoundException(string.Format("{0}はみつかりませんでした", assetBundleName), assetBundleName);
		}
        return assetBundle.LoadAsset(assetPath);
    }

	public static T LoadAsset<T>(string assetBundleName, string assetPath) where T : UnityEngine.Object
	{
        AssetBundle assetBundle = LoadAssetBundle(assetBundleName);
        if (assetBundle == null)
        {
            throw new FileNotFoundException(string.Format("{0}はみつかりませんでした", assetBundleName), assetBundleName);
        }
        return assetBundle.LoadAsset<T>(assetPath);
    }

	/// <summary>
	/// Returns false for a missing bundle instead of throwing, and checks for the asset by loading
	/// it.
	/// </summary>
	public static bool ExistAsset(string assetBundleName, string assetPath)
	{
		bool result = false;
		AssetBundle assetBundle = LoadAssetBundle(assetBundleName);
		if (assetBundle != null)
		{
			result = (assetBundle.LoadAsset(assetPath) != null);
		}
		return result;
	}

	/// <summary>
	/// Waits for the bundle stream, then starts Unity's asynchronous asset load and yields the
	/// loaded asset.
	/// </summary>
	public static IObservable<UnityEngine.Object> LoadAssetAsync(string assetBundleName, string assetPath)
	{
		return Observable.SelectMany<AssetBundle, UnityEngine.Object>(LoadAssetBundleAsync(assetBundleName), delegate(AssetBundle assetBundle)
		{
			return Observable.Select<AsyncOperation, UnityEngine.Object>(assetBundle.LoadAssetAsync(assetPath).AsObservable(), delegate(AsyncOperation asyncOp)
			{
                AssetBundleRequest assetBundleRequest = asyncOp as AssetBundleRequest;
				return assetBundleRequest.asset;
			});
		});
	}

	public static IObservable<T> LoadAssetAsync<T>(string assetBundleName, string assetPath) where T : UnityEngine.Object
	{
        // The as cast gives null when the asset exists but is not of type T.
        return Observable.Select<UnityEngine.Object, T>(AssetBundleManager.LoadAssetAsync(assetBundleName, assetPath), (UnityEngine.Object source) => source as T);
    }

	/// <summary>
	/// The bundle is loaded only so that its scene becomes available; the scene itself is then
	/// loaded by path through SceneManager.
	/// </summary>
	public static void LoadScene(string assetBundleName, string assetPath, LoadSceneMode mode = LoadSceneMode.Single)
	{
		AssetBundle assetBundle = LoadAssetBundle(assetBundleName);
		if (assetBundle == null)
		{
			throw new FileNotFoundException(string.Format("{0}はみつかりませんでした", assetBundleName));
		}
		SceneManager.LoadScene(assetPath, mode);
	}

	public static IObservable<Unit> LoadSceneAsync(string assetBundleName, string assetPath, LoadSceneMode mode = LoadSceneMode.Single)
	{
		IObservable<AssetBundle> source = LoadAssetBundleAsync(assetBundleName).Last<AssetBundle>();
		return Observable.Concat<Unit>(Observable.SelectMany<AssetBundle, Unit>(source, (AssetBundle assetBundle) => SceneManager.LoadSceneAsync(assetPath, mode).AsObservable().AsUnitObservable()), new IObservable<Unit>[0]);
	}

    /// <summary>
    /// Lazily walks loaded_, so changing loaded_ during the enumeration makes the List enumerator
    /// throw.
    /// </summary>
    public static IEnumerable<string> LoadedAssetBundleName()
	{
        foreach (string name in loaded_.Select((LoadedAssetBundle source) => source.name_))
        {
            yield return name;
        }
    }

	/// <summary>
	/// An already loaded bundle is returned at once without raising its count. Otherwise the
	/// bundle's name and every dependency name are collected, reversed so that dependencies come
	/// first, and loaded in sequence.
	/// </summary>
	public static IObservable<AssetBundle> LoadAssetBundleAsync(string assetBundleName)
	{
		IObservable<AssetBundle> result = Observable.Empty<AssetBundle>();
		List<string> list = new List<string>();
		LoadedAssetBundle loaded = loaded_.Find((LoadedAssetBundle element) => element.name_ == assetBundleName);
		if (loaded == null)
		{
			list.Add(assetBundleName);
			if (manifest_ != null)
			{
                foreach (string name in manifest_.GetAllDependencies(assetBundleName))
				{
					LoadDependAsset(list, name);
				}
			}
			// ToList runs this selector immediately, so counts of already loaded names rise at
			// call time, before anyone subscribes.
			List<IObservable<LoadedAssetBundle>> list2 = list.Reverse<string>().Select<string, IObservable<LoadedAssetBundle>>(delegate(string name)
			{
				IObservable<LoadedAssetBundle> observable = Observable.Empty<LoadedAssetBundle>();
				CachedFile cachedFile = cahceds_.Find((CachedFile element) => element.name_ == name);
				if (cachedFile != null)
				{
					loaded = loaded_.Find((LoadedAssetBundle element) => element.name_ == name);

					if (loaded == null)
					{
						// Concurrent requests share the published result, so the same
						// LoadedAssetBundle reaches every subscriber. The first adds it to
						// loaded_, and later ones raise its count.
						observable = cachedFile.LoadAssetBundleAsync().Do(delegate(LoadedAssetBundle loadedAsset)
						{
							if (loadedAsset != null)
							{
								loaded = loaded_.Find((LoadedAssetBundle element) => element.name_ == loadedAsset.name_);
								if (loaded == null)
								{
									loaded_.Add(loadedAsset);
								}
								else 
								{
									loadedAsset.refCount_++;
								}
							}
						});
					}
					else 
					{
						loaded.refCount_++;
					}
				}
				return observable;
			}).ToList<IObservable<LoadedAssetBundle>>();
			// Last takes the value of the final stream, which belongs to the requested bundle,
			// since the reversal put it at the end. A null value falls back to a lookup in loaded_
			// by name.
			result = Observable.Concat(list2).Last<LoadedAssetBundle>().Select(delegate(LoadedAssetBundle loadedAssetBundle)
			{
				if (loadedAssetBundle == null)
				{
					loadedAssetBundle = loaded_.Find((LoadedAssetBundle element) => element.name_ == assetBundleName);
				}
				return loadedAssetBundle.assetBundle_;
			});
		}
		else 
		{
			result = Observable.Return<AssetBundle>(loaded.assetBundle_);
		}
		return result;
	}

	/// <summary>
	/// Synchronous counterpart of LoadAssetBundleAsync. Unlike that method, each name is loaded
	/// immediately, and a newly loaded entry starts with a count of 1.
	/// </summary>
	public static AssetBundle LoadAssetBundle(string assetBundleName)
	{
		AssetBundle result = null;
		LoadedAssetBundle loadedAssetBundle = loaded_.Find((LoadedAssetBundle element) => element.name_ == assetBundleName);
		List<string> list = new List<string>();
		if (loadedAssetBundle == null)
		{
			list.Add(assetBundleName);
            if (manifest_ != null)
            {
				foreach (string name in manifest_.GetAllDependencies(assetBundleName))
				{
					LoadDependAsset(list, name);
                }
            }
			// Reversed so that dependencies load before the bundles that need them. Names without
			// a CachedFile are skipped.
			foreach (string name in list.Reverse<string>())
			{
				CachedFile cachedFile = cahceds_.Find((CachedFile element) => element.name_ == name);
				if (cachedFile != null)
				{
					loadedAssetBundle = loaded_.Find((LoadedAssetBundle element) => element.name_ == name);

					if (loadedAssetBundle == null)
					{
						loadedAssetBundle = cachedFile.LoadAssetBundle();
						loaded_.Add(loadedAssetBundle);
					}
					else
					{
						loadedAssetBundle.refCount_++;
					}
				}
			}
        }

        // The result comes from the last name handled, the requested bundle itself, unless it was
        // already loaded on entry.
        if (loadedAssetBundle != null)
		{
			result = loadedAssetBundle.assetBundle_;
		}
		return result;
	}

	/// <summary>
	/// The in-memory property list is always cleared. The cache folder is deleted, recreated and
	/// given a saved empty property only when it exists.
	/// </summary>
	public static void DeleteCacheFile()
	{
        Property.Clear();
        if (Directory.Exists(AssetBundleUtility.GetCachePath(config_.encrypt_)))
		{
			Directory.Delete(AssetBundleUtility.GetCachePath(config_.encrypt_), true);
            CachedFile.CreateTargetDirectory(config_.encrypt_);
            Property.Save(AssetBundleProperty.GetCachePath(config_.encrypt_), config_.encrypt_);
		}
	}

	/// <summary>
	/// Collects the bundle and its loaded dependencies, then releases one reference from each.
	/// Example: a depends on b, and b has a count of 2. b drops to 1 and stays, while a drops to 0,
	/// is unloaded and is removed from loaded_.
	/// </summary>
	public static void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects, Action<string, bool> callback = null)
	{
        List<LoadedAssetBundle> list = new List<LoadedAssetBundle>();
        CorrectedUnloadAssetBundle(list, assetBundleName);

        foreach (LoadedAssetBundle item in list.Reverse<LoadedAssetBundle>())
        {
            bool flag = item.Unload(unloadAllLoadedObjects);
            if (flag)
            {
                loaded_.Remove(item);
            }
            // The callback receives the requested name for every item handled, not the item's own
            // name, along with whether that item was unloaded.
            if (callback != null)
            {
                callback(assetBundleName, flag);
            }
        }
	}

	/// <summary>
	/// The walk stops at any bundle that is not loaded, so dependencies reached only through such a
	/// bundle are left untouched.
	/// </summary>
	private static void CorrectedUnloadAssetBundle(List<LoadedAssetBundle> context, string assetBundleName)
	{
		LoadedAssetBundle loaded = loaded_.Find((LoadedAssetBundle element) => element.name_ == assetBundleName);

		if (loaded != null)
		{
			context.Add(loaded);
			if (manifest_ != null)
			{
				foreach (string name in manifest_.GetAllDependencies(assetBundleName))
				{
					CorrectedUnloadAssetBundle(context, name);
				}
			}
		}
    }

	/// <summary>
	/// Adds the name and then recurses into its dependencies, so a name shared by several paths can
	/// appear more than once. Callers handle repeats through their Find lookups.
	/// </summary>
	private static void LoadDependAsset(List<string> loadNames, string assetBundleName)
	{
		loadNames.Add(assetBundleName);
		if (manifest_ != null)
		{
			foreach (string name in manifest_.GetAllDependencies(assetBundleName))
			{
				LoadDependAsset(loadNames, name);
			}
		}
	}

	/// <summary>
	/// Returns the trimmed text of a Resources text asset, or null when that asset is absent.
	/// </summary>
	private static string GetDevelopmentAssetBundleServer()
	{
		TextAsset textAsset = Resources.Load("AssetBundleServerURL") as TextAsset;
		string result = (!(textAsset != null)) ? null : textAsset.text.Trim();
		return result;
	}

	/// <summary>
	/// Loads every asset in the bundle and keeps those that are not null. It then releases the
	/// reference taken here with false, so the returned objects stay in memory.
	/// </summary>
	public static List<PathAndObject> LoadAllAssetInAssetBundle(string assetBundleName)
	{
		List<PathAndObject> list = new List<PathAndObject>();
		AssetBundle assetBundle = LoadAssetBundle(assetBundleName);
		if (assetBundle == null)
		{
			throw new FileNotFoundException(string.Format("{0}はみつかりませんでした", assetBundleName), assetBundleName);
		}
		string[] assetNames = assetBundle.GetAllAssetNames();
		string[] array = assetNames;
		foreach (string text in array)
		{
			UnityEngine.Object @object = assetBundle.LoadAsset(text);
			if (@object != null)
			{
                list.Add(new PathAndObject
				{
					path_ = text,
					object_ = @object
				});
			}
		}
		UnloadAssetBundle(assetBundleName, false, null);
		return list;
	}
}
