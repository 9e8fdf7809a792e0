using System.IO;
using UnityEngine;

using File = System.IO.File;
using Path = System.IO.Path;

public class AssetBundleUtility
{
    public const string assetBundleDefineName_ = "ENABLE_ASSET_BUNDLE";

    private static Obfuscate obfuscate_ = null;
    static public Obfuscate Obfuscate
    {
        get
        {
            // A failed load leaves the field null, so the next access tries Resources.Load again.
            if (obfuscate_ == null)
            {
                obfuscate_ = Resources.Load<Obfuscate>("AssetBundleObfuscate");
            }

            return obfuscate_;
        }
    }

    public static string GetPlatformName()
    {
        return GetPlatformForAssetBundles(Application.platform);
    }

    public static string GetStreamingAssets()
    {
        return Path.Combine(Application.streamingAssetsPath, "AssetBundle").Replace("\\", "/");
    }

    public static string GetAssetBundleRootPath()
    {
        // Resolved against the process's current directory, as are the relative paths returned
        // below.
        return Path.GetFullPath("AssetBundles");
    }

    public static string GetAssetBundlePath()
    {
        return Path.Combine("AssetBundles", GetPlatformName());
    }

    public static string GetAssetBundleRawPath()
    {
        return Path.Combine("AssetBundles/Raw", GetPlatformName());
    }
     
    static public Pair<byte[], byte[]> GetAssetBundlePasswordAndIV()
    {
        var obfuscate = Obfuscate;
        string password = obfuscate.Data;
        // The first 16 characters give the key and the next 16 give the IV, so Data must be at
        // least 32 characters long.
        return new Pair<byte[], byte[]>(System.Text.Encoding.UTF8.GetBytes(password.Substring(0, 16)), System.Text.Encoding.UTF8.GetBytes(password.Substring(16, 16)));
    }

    public static byte[] Encrypt(byte[] source)
    {
        Cipher cipher = new Cipher();
        Pair<byte[], byte[]> passwordAndIV = AssetBundleUtility.GetAssetBundlePasswordAndIV();
        return cipher.Encrypt(passwordAndIV.First, passwordAndIV.Second, source);
    }

    public static byte[] Decrypt(byte[] source)
    {
        Cipher cipher = new Cipher();
        Pair<byte[], byte[]> passwordAndIV = AssetBundleUtility.GetAssetBundlePasswordAndIV();
        return cipher.Decrypt(passwordAndIV.First, passwordAndIV.Second, source);
    }

    private static string GetCacheRootPath()
    {
        return Path.Combine(Application.persistentDataPath, "AssetBundle");
    }

    public static void DeleateCachePath()
    {
        var path = GetCacheRootPath();

        // Deletes the cache folder recursively, including the saved property list.
        if (Directory.Exists(path)) System.IO.Directory.Delete(path, true);
    }

    public static string GetCachePath(bool encrypt)
    {
        string result = string.Empty;
        result = GetCacheRootPath();
        
        return result;
    }
    
    static public string GetS3Key()
    {
        // For example, on Android with a path_ of "main", this gives "Android/main".
        return string.Format("{0}/{1}", AssetBundleUtility.GetPlatformName(), LocalDataTarget.Get().path_);
    }

    private static string GetPlatformForAssetBundles(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WebGLPlayer:
                return "WebGL";
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
                return "OSX";
            case RuntimePlatform.LinuxPlayer:
                return "Linux";
            // Any platform not listed, including the editor ones, gives null.
            default:
                return null;
        }
    }
}
