/*
 * Keeps a list of cached download files with their sizes and hashes, stored in the cache folder as
 * encrypted JSON. Comparing it with another list yields the files that must be fetched again.
 * AddFile records each fetched file so that the saved list follows what is on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Encoding = System.Text.Encoding;

[Serializable]
public class AssetBundleProperty
{
    public enum FileType
    {
        AssetBundle,
        Raw,
    }

    [Serializable]
    public class FileInfo
    {
        public string name_;
        public long size_;
        public byte[] hash256_;
        public FileType fileType_;
        [NonSerialized]
        public System.Object extend_ = null;

        public FileInfo()
        {
        }

        /// <summary>
        /// hash256_ holds the UTF-8 bytes of the hash text rather than decoded digest bytes, so it
        /// only equals hashes built the same way. fileType_ stays at its default, AssetBundle.
        /// </summary>
        public FileInfo(DraraRenDownloadList.FileInfo src)
        {
            name_ = src.FileName;
            size_ = src.FileSize;
            hash256_ = System.Text.Encoding.UTF8.GetBytes(src.FileHash);

            // extend_ keeps the source entry for callers, but it is NonSerialized and is not
            // saved.
            extend_ = src;
        }

        public string GetCacheFilePath(bool encrypt)
        {
            return string.Format("{0}/{1}", AssetBundleUtility.GetCachePath(encrypt), name_);
        }
    }

    public static readonly string AssetName = "AssetBundleProperty.json";

    public List<FileInfo> files_ = new List<FileInfo>();

    static public string GetCachePath(bool encrypt)
    {
        return string.Format("{0}/{1}", AssetBundleUtility.GetCachePath(encrypt), AssetName);
    }

    public void Clear()
    {
        files_.Clear();
    }

    public byte[] GetHash(string name)
    {
        byte[] result = null;

        var fileInfo = files_.Find(element => element.name_ == name);
        if (fileInfo != null)
        {
            result = fileInfo.hash256_;
        }

        return result;
    }

    public FileInfo GetFileInfo(string name)
    {
        return files_.Find(element => element.name_ == name);
    }

    public IEnumerable<FileInfo> NeedDownloadFiles(AssetBundleProperty other, bool encrypt)
    {
        foreach (var otherFileInfo in other.files_)
        {
            // The iterator is lazy, so cache files are checked only as the caller enumerates. The
            // other list's entry is the one yielded.
            var myFileInfo = GetFileInfo(otherFileInfo.name_);
            // なければダウンロード
            // 一致しなければダウンロード
            // 何かキャッシュファイルがおかしい

            if (myFileInfo == null || 
                File.Exists(myFileInfo.GetCacheFilePath(encrypt)) == false ||
                myFileInfo.hash256_.SequenceEqual(otherFileInfo.hash256_) == false)
            {
                yield return otherFileInfo;
            }
        }
    }

    public void AddFile(FileInfo entry)
    {
        var fileInfo = GetFileInfo(entry.name_);
        if (fileInfo == null)
        {
            files_.Add(entry);
        }
        else
        {
            // An existing entry keeps its fileType_ and extend_, and only its size and hash
            // change.
            fileInfo.size_ = entry.size_;
            fileInfo.hash256_ = entry.hash256_;
        }
    }

    public void Save(string cachedPath, bool encrypt)
    {
        string json = JsonUtility.ToJson(this);
        byte[] source = Encoding.UTF8.GetBytes(json);

        // The JSON always passes through Encrypt, matching GetFromMemory, which always decrypts.
        var encrypted = AssetBundleUtility.Encrypt(source);
        File.WriteAllBytes(cachedPath, encrypted);
    }

    public static AssetBundleProperty GetOrCreateFromFile(string cachedPath, bool encrypt)
    {
        AssetBundleProperty result = null;

        if (!File.Exists(cachedPath))
        {
            // A missing file gives an empty list, so every file in the other list then counts as
            // needing download.
            result = new AssetBundleProperty();
        }
        else
        {
            result = AssetBundleProperty.GetFromMemory(File.ReadAllBytes(cachedPath), encrypt);
        }

        return result;
    }

    public static AssetBundleProperty GetFromMemory(byte[] source, bool encrypt)
    {
        byte[] decrypted = null;
        decrypted = AssetBundleUtility.Decrypt(source);

        var json = Encoding.UTF8.GetString(decrypted);
        return JsonUtility.FromJson<AssetBundleProperty>(json);
    }
}
