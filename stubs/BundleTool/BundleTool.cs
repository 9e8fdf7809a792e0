// Stand-in for the engine's asset bundle build: each folder of the data folder becomes a bundle in the stand-in's format (UnityEngine.AssetFormat), Cipher-encrypted as the game reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Usage: BundleTool &lt;data folder&gt; &lt;asset host folder&gt;. Each folder of the data folder is a bundle (an empty one
/// holds a .keep file); its file "X/Y.asset.json" is the asset "Assets/AssetBundleSources/X/Y.asset"; "*.unity.json"
/// names a scene in the map. The built-in bundles (AssetBundleConfig), the platform's manifest bundle and "premap" go
/// to the game's streaming assets with AssetBundleProperty.json; the others, "assetsmap" and the manifest bundle
/// again, to the folder the asset host serves (it makes the download list from the folder).
/// </summary>
public static class BundleTool
{
    const string sourceRoot_ = "Assets/AssetBundleSources";

    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: BundleTool <data folder> <asset host folder>");
            return 2;
        }
        Build(args[0], args[1]);
        return 0;
    }

    public static void Build(string dataFolder, string hostFolder)
    {
        var buildin = AssetBundleConfig.Get().buildinAssetBundleNames_;
        var names = Directory.GetDirectories(dataFolder).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal).ToList();
        var all = Map(dataFolder, names);
        var pre = Map(dataFolder, names.Where(buildin.Contains).ToList());

        var streaming = AssetBundleUtility.GetStreamingAssets();
        Directory.CreateDirectory(streaming);
        Directory.CreateDirectory(hostFolder);
        var property = new AssetBundleProperty();
        foreach (var name in names)
        {
            var bytes = Bundle(name, Assets(dataFolder, name));
            if (buildin.Contains(name))
            {
                property.AddFile(Write(streaming, name, bytes));
            }
            else
            {
                Write(hostFolder, name, bytes);
            }
        }
        property.AddFile(Write(streaming, "premap", Bundle("premap", Single(sourceRoot_ + "/PreAssetsMap.asset", pre))));
        var platform = AssetBundleUtility.GetPlatformName();
        var manifest = Bundle(platform, Single("assetbundlemanifest", new JsonObject { ["type"] = typeof(AssetBundleManifest).FullName }));
        property.AddFile(Write(streaming, platform, manifest));
        property.Save(Path.Combine(streaming, AssetBundleProperty.AssetName), true);
        Write(hostFolder, platform, manifest);
        Write(hostFolder, "assetsmap", Bundle("assetsmap", Single(sourceRoot_ + "/AssetsMap.asset", all)));
    }

    /// <summary>Asset path (under the bundle sources) to the asset's JSON, for one bundle's folder.</summary>
    static SortedDictionary<string, JsonNode> Assets(string dataFolder, string bundle)
    {
        var result = new SortedDictionary<string, JsonNode>(StringComparer.Ordinal);
        var folder = Path.Combine(dataFolder, bundle);
        if (Directory.Exists(folder))
        {
            foreach (var file in Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories))
            {
                var path = Path.GetRelativePath(folder, file).Replace('\\', '/');
                result.Add(sourceRoot_ + "/" + path.Substring(0, path.Length - ".json".Length), JsonNode.Parse(File.ReadAllText(file)));
            }
        }
        return result;
    }

    static SortedDictionary<string, JsonNode> Single(string path, JsonNode asset)
    {
        return new SortedDictionary<string, JsonNode> { { path, asset } };
    }

    /// <summary>The bundle file: its name and assets, encrypted with the asset bundle key.</summary>
    static byte[] Bundle(string name, SortedDictionary<string, JsonNode> assets)
    {
        var content = new JsonObject { ["name"] = name, ["assets"] = new JsonObject() };
        foreach (var asset in assets.Where(asset => Path.GetExtension(asset.Key) != ".unity"))
        {
            content["assets"][asset.Key] = asset.Value.DeepClone();
        }
        return AssetBundleUtility.Encrypt(Encoding.UTF8.GetBytes(content.ToJsonString()));
    }

    /// <summary>
    /// The map of the named bundles as an asset: a file is found by the hash of its path without extension, a
    /// folder by the hash of its path; scenes by name.
    /// </summary>
    static JsonNode Map(string dataFolder, List<string> bundles)
    {
        var map = ScriptableObject.CreateInstance<AssetBundleMap>();
        map.assetBundles_ = bundles.Select(name => new AssetBundleMap.AssetBundle { name_ = name }).ToArray();
        foreach (var index in Enumerable.Range(0, bundles.Count))
        {
            foreach (var path in Assets(dataFolder, bundles[index]).Keys)
            {
                var file = new AssetBundleMap.File { name_ = Path.GetFileNameWithoutExtension(path), path_ = path, assetBundleIndex_ = index };
                file.hash_ = AssetBundleMap.Path2Hash(path.Substring(0, path.Length - Path.GetExtension(path).Length));
                map.files_.Add(file);
                Folder(map, Path.GetDirectoryName(path).Replace('\\', '/')).files_.Add(map.files_.Count - 1);
                if (Path.GetExtension(path) == ".unity")
                {
                    map.scenes_.Add(new AssetBundleMap.Scene { name_ = file.name_, fileIndex_ = map.files_.Count - 1 });
                }
            }
        }
        return new JsonObject { ["type"] = typeof(AssetBundleMap).FullName, ["fields"] = JsonNode.Parse(JsonUtility.ToJson(map)) };
    }

    /// <summary>The folder of the path, made with the folders above it up to the bundle sources.</summary>
    static AssetBundleMap.Folder Folder(AssetBundleMap map, string path)
    {
        var folder = map.folders_.Find(element => element.path_ == path);
        if (folder == null)
        {
            folder = new AssetBundleMap.Folder { path_ = path, hash_ = AssetBundleMap.Path2Hash(path) };
            map.folders_.Add(folder);
            if (path != sourceRoot_)
            {
                Folder(map, path.Substring(0, path.LastIndexOf('/'))).folders_.Add(map.folders_.IndexOf(folder));
            }
        }
        return folder;
    }

    static AssetBundleProperty.FileInfo Write(string folder, string name, byte[] bytes)
    {
        File.WriteAllBytes(Path.Combine(folder, name), bytes);
        return new AssetBundleProperty.FileInfo { name_ = name, size_ = bytes.Length, hash256_ = SHA256.HashData(bytes) };
    }
}
