/*
 * Maps asset paths, hashed with SHA-256, to the bundle that holds each file, to folder trees and
 * to scene names. Files, folders and bundles are kept in serialized lists that refer to each other
 * by index, and two hash-keyed dictionaries built from those lists serve lookups at run time.
 * After the lists are loaded, Apply must run before any hash lookup, because the dictionaries are
 * not serialized. Merge appends another map and moves its indices into this map's lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

using Path = System.IO.Path;

public class AssetBundleMap : ScriptableObject
{
    // 必ずハッシュは32バイトもらう
    public class Comparer : IEqualityComparer<byte[]>
    {
        public bool Equals(byte[] x, byte[] y)
        {
            // Keys match only when length and every byte agree.
            return x.SequenceEqual(y);
        }

        public int GetHashCode(byte[] obj)
        {
            // startIndex is 32 - 4 = 28, so bytes 28 to 31 are read, with byte 31 as the most
            // significant.
            int startIndex = 32 - (sizeof(int) / sizeof(byte));
            int result = obj[startIndex+3] << 24 | obj[startIndex+2] << 16 | obj[startIndex+1] << 8 | obj[startIndex+0] << 0;
            return result;
        }
    }

    [Serializable]
    public class AssetBundle
    {
        public bool fromFile_ = false;
        public string name_ = null;
    }

    [Serializable]
    public class File
    {
        public string name_ = null;
        public string path_ = null;
        public byte[] hash_ = null;
        /// <summary>
        /// Index into the outer assetBundles_ array.
        /// </summary>
        public int assetBundleIndex_ = 0;
    }

    [Serializable]
    public class Folder
    {
        public string path_ = null;
        public byte[] hash_ = null;
        /// <summary>
        /// Indices into the outer files_ and folders_ lists. The subfolder links must form a tree,
        /// or the recursive walk in Directory2AssetBundleNameImpl never ends.
        /// </summary>
        public List<int> files_ = new List<int>();
        public List<int> folders_ = new List<int>();
    }

    [Serializable]
    public class Scene
    {
        public string name_ = null;
        public int fileIndex_ = 0;
    }

    private static UTF8Encoding encoder_ = null;
    /// <summary>
    /// Every path hash goes through this shared encoder and SHA-256 instance, so each key is the
    /// 32-byte digest the Comparer reads.
    /// </summary>
    private static SHA256 hasher_ = null;

    static AssetBundleMap()
    {
        encoder_ = new UTF8Encoding();
        hasher_ = SHA256.Create();
    }

    public AssetBundleMap.AssetBundle[] assetBundles_ = new AssetBundleMap.AssetBundle[0]; 
    public List<AssetBundleMap.File> files_ = new List<AssetBundleMap.File>();
    public List<AssetBundleMap.Folder> folders_ = new List<AssetBundleMap.Folder>();
    public List<AssetBundleMap.Scene> scenes_ = new List<Scene>();

    // ランタイム用情報
    [NonSerialized]
    public Dictionary<byte[], File> fileIndices_ = new Dictionary<byte[], File>(new Comparer());
    /// <summary>
    /// Both lookups are empty after deserialization until Apply or Merge fills them.
    /// </summary>
    [NonSerialized]
    public Dictionary<byte[], Folder> folderIndices_ = new Dictionary<byte[], Folder>(new Comparer());

    public static byte[] Path2Hash(string source)
    {
        return hasher_.ComputeHash(encoder_.GetBytes(source));
    }

    public void Apply()
    {
        // Clearing first lets Apply be called again. When two entries share a hash, the earlier
        // one in list order stays in the lookup.
        fileIndices_.Clear();
        foreach (var file in files_)
        {
            if (fileIndices_.ContainsKey(file.hash_) == false)
            {
                fileIndices_.Add(file.hash_, file);
            }
        }

        folderIndices_.Clear();
        foreach (var folder in folders_)
        {
            if (folderIndices_.ContainsKey(folder.hash_) == false)
            {
                folderIndices_.Add(folder.hash_, folder);
            }
        }
    }

    /// <summary>
    /// The other map's files and folders are added to files_ and folders_, and its asset bundles not
    /// yet named to assetBundles_, with their indices moved to point into this map's lists. A hash
    /// already present keeps its existing entry in the lookups.
    /// </summary>
    public void Merge(AssetBundleMap newComer)
    {
        // Offsets are taken before anything is appended. For example, with 10 files here, the
        // newcomer's file 3 becomes file 13.
        int fileOffset = files_.Count;
        int folderOffset = folders_.Count;
        // Only bundles whose names are not already here are appended, so a shared name keeps its
        // existing index.
        assetBundles_ = assetBundles_.Concat(newComer.assetBundles_.Where(element => AssetBundleName2AssetBundleIndex(element.name_) < 0)).ToArray();

        foreach (var file in newComer.files_)
        {
            // The bundle index is looked up again by name in the combined array, so it points at
            // the existing bundle of that name or at the appended copy.
            var merged = new File { name_ = file.name_, path_ = file.path_, hash_ = file.hash_, assetBundleIndex_ = AssetBundleName2AssetBundleIndex(newComer.assetBundles_[file.assetBundleIndex_].name_) };
            files_.Add(merged);
            if (fileIndices_.ContainsKey(file.hash_) == false)
            {
                fileIndices_.Add(file.hash_, merged);
            }
        }

        foreach (var folder in newComer.folders_)
        {
            // Shifting by the offsets makes the links point at the appended copies, not at this
            // map's earlier entries.
            var merged = new Folder { path_ = folder.path_, hash_ = folder.hash_, files_ = folder.files_.Select(index => index + fileOffset).ToList(), folders_ = folder.folders_.Select(index => index + folderOffset).ToList() };
            folders_.Add(merged);
            if (folderIndices_.ContainsKey(folder.hash_) == false)
            {
                folderIndices_.Add(folder.hash_, merged);
            }
        }
    }

    public File Name2FileInfo(string name)
    {
        File result = null;
        // The name is hashed as in Path2Hash, so it must match the stored path exactly, including
        // case and slash direction. Null is returned on no match.
        byte[] hash = hasher_.ComputeHash(encoder_.GetBytes(name));
        fileIndices_.TryGetValue(hash, out result);
        return result;
    }

    public File AssetBundleFileInfo(string assetBundleName, string assetName)
    {
        File result = null;
        int assetBundleIndex = assetBundles_.FindIndex(element => element.name_ == assetBundleName);
        if (0 <= assetBundleIndex)
        {
            // Only path_ is lowered, so assetName must already be lower case to match. Null is
            // returned when the bundle or the file is missing.
            result = files_.FirstOrDefault(element => element.assetBundleIndex_ == assetBundleIndex && element.path_.ToLower() == assetName);
        }
        return result;
    }

    // file name to asset bundle
    public string Name2AssetBundleName(string name)
    {
        string result = string.Empty;
        byte[] hash = hasher_.ComputeHash(encoder_.GetBytes(name));
        File file = null;
        if (fileIndices_.TryGetValue(hash, out file))
        {
            result = assetBundles_[file.assetBundleIndex_].name_;
        }
        return result;
    }

    public List<File> Directory2AssetBundleName(string path)
    {
        // Holds every file in the folder and all its subfolders, or stays empty when the hash
        // names no known folder.
        List<File> result = new List<File>();
        byte[] hash = hasher_.ComputeHash(encoder_.GetBytes(path));
        Folder folder = null;
        if (folderIndices_.TryGetValue(hash, out folder))
        {
            Directory2AssetBundleNameImpl(result, folder);
        }

        return result;
    }

    // folder name to asset bundle
    public void Directory2AssetBundleNameImpl(List<File> folders, Folder self)
    {
        // Subfolders are walked first, depth first. For example, a folder with file A and a
        // subfolder holding B yields B, A.
        foreach (var folder in self.folders_.Select(source => folders_[source]))
        {
            Directory2AssetBundleNameImpl(folders, folder);
        }

        folders.AddRange(self.files_.Select(source => files_[source]));
    }

    public string AssetBundleIndex2AssetBundleName(int index)
    {
        return assetBundles_[index].name_;
    }

    public int AssetBundleName2AssetBundleIndex(string name)
    {
        // A negative result means no bundle has that name, and Merge and AssetBundleFileInfo test
        // for that.
        return assetBundles_.FindIndex(element => element.name_ == name);
    }

    // scene name to file
    public File SceneName2File(string name)
    {
        File result = null;

        // The first scene with that name wins, and null is returned when none matches.
        Scene findResult = scenes_.Find(source => source.name_ == name);
        if (findResult != null)
        {
            result = files_[findResult.fileIndex_];
        }

        return result;
    }

    public File GetSceneFile(string nameOrPath)
    {
        File result = null;

        // The test is case-sensitive. For example, "Stage/Title.unity" is looked up as
        // "Assets/AssetBundleSources/Stage/Title.unity", while "Title" goes by scene name.
        if (Path.GetExtension(nameOrPath) == ".unity")
        {
            result = Name2FileInfo(Resources2AssetBundleSourceDir(nameOrPath));
        }
        else
        {
            result = SceneName2File(nameOrPath);
        }

        return result;
    }

    public static string Resources2AssetBundleSourceDir(string source)
    {
        // Null or empty input gives the source root itself.
        string path = string.IsNullOrEmpty(source) ? "Assets/AssetBundleSources" : "Assets/AssetBundleSources/" + source;

        // スラッシュ整形
        path = path.Replace('\\', '/');
        // Only one trailing slash is removed. For example, "Chara\hero\" becomes
        // "Assets/AssetBundleSources/Chara/hero".
        if (path.Last() == '/')
        {
            path = path.Remove(path.Length - 1);
        }

        return path;
    }

    public static string AssetBundleSource2ResourcesDir(string source)
    {
        // "Assets/AssetBundleSources/Chara/hero.prefab" becomes "Chara/hero". Every occurrence of
        // the extension text is removed. A source with no extension only has the prefix removed.
        string path = source.Replace("Assets/AssetBundleSources/", string.Empty);
        string extension = Path.GetExtension(source);
        return string.IsNullOrEmpty(extension) ? path : path.Replace(extension, string.Empty);
    }

    public void Clear()
    {
        // The lookups are cleared with the lists so that no entry refers to a removed file.
        assetBundles_ = new AssetBundleMap.AssetBundle[0];
        fileIndices_.Clear();
        folderIndices_.Clear();
        files_.Clear();
        folders_.Clear();
        scenes_.Clear();
    }
}
