/*
 * Saves and loads objects as JSON files under a "UserData" folder in Unity's persistent data path,
 * optionally encrypting them with Cipher using two 16-character halves of a password. When no file
 * name is given, the file is named after the type. The work runs synchronously, and the result
 * comes back as a request object that is already finished, so coroutines can yield it without
 * waiting. The delete helpers remove cached files and a block folder, clear the web cache, and
 * then reset the in-memory user singletons.
 */
using System;
using System.IO;
using UnityEngine;

public static class SaveLoadUtility
{
    /// <summary>
    /// Recomputed on every access; all file and folder paths in this class are built under this
    /// folder.
    /// </summary>
    private static string FolderPath {
        get { return Path.Combine(Application.persistentDataPath, "UserData"); }
    }

    public static SaveRequest<T> SaveByServer<T>(T data)
    {
        var ret = new SaveRequest<T>();
        return ret;
    }

    /// <summary>
    /// Only the Json format is handled; any other format returns null instead of a request, so
    /// callers must check for null.
    /// </summary>
    public static SaveRequest<T> SaveByLocal<T>(T data, string fileName = null, SaveLoadFormat format = SaveLoadFormat.Json, string password = null)
    {
        if (format != SaveLoadFormat.Json) { return null; }

        var ret = new SaveRequest<T>();

        // A null fileName gives a file named after the type, for example
        // UserData/UserIdentifier+Body.json.
        string filePath = GetFilePath<T>(fileName, format);
        string dirName = Path.GetDirectoryName(filePath);
        // A file name containing a subfolder points into a directory that may not exist yet, and
        // the File.Write calls would throw without it.
        if (!Directory.Exists(dirName)) {
            Directory.CreateDirectory(dirName);
        }

        var s = JsonUtility.ToJson(data);

        // パスワードが入っていれば暗号化をする
        if (!String.IsNullOrEmpty(password)) {
            Cipher cypher = new Cipher();
            // The password needs at least 32 characters: characters 0–15 become the first byte
            // array and 16–31 the second, and a shorter password throws
            // ArgumentOutOfRangeException from Substring. Each array is 16 bytes only when those
            // characters are ASCII.
            var encrypetData = cypher.Encrypt(System.Text.Encoding.UTF8.GetBytes(password.Substring(0, 16)), System.Text.Encoding.UTF8.GetBytes(password.Substring(16, 16)), System.Text.Encoding.UTF8.GetBytes(s));
            File.WriteAllBytes(filePath, encrypetData);
        } else {
            File.WriteAllText(filePath, s);
        }

        // Everything above ran synchronously, so the request is marked finished before it is
        // returned.
        ret.IsFinish = true;
        return ret;
    }

    public static LoadRequest<T> LoadByServer<T>()
    {
        var ret = new LoadRequest<T>();
        ret.IsFinish = true; // 一応
        return ret;
    }

    public static LoadRequest<T> LoadByLocal<T>(string fileName = null, SaveLoadFormat format = SaveLoadFormat.Json, string password = null)
    {
        if (format != SaveLoadFormat.Json) { return null; }

        var ret = new LoadRequest<T>();
        // IsSucceed stays false if the file is missing, if parsing or decryption throws (the
        // exceptions are swallowed), or if the password does not match the one used to save;
        // Result then keeps default(T).
        ret.IsSucceed = false;

        string filePath = GetFilePath<T>(fileName, format);
        if (File.Exists(filePath)) {
            // The choice between plain and encrypted reading depends only on whether a password is
            // passed, so it must match how the file was saved.
            if (String.IsNullOrEmpty(password)) {
                try {
                    ret.Result = JsonUtility.FromJson<T>(File.ReadAllText(filePath));
                    ret.IsSucceed = true;
                }
                catch(Exception) {
                }

            } else {
                try {
                    Cipher cypher = new Cipher();
                    // The password is split the same way as in SaveByLocal, so decryption gets the
                    // same two byte arrays.
                    var decryptData = cypher.Decrypt(System.Text.Encoding.UTF8.GetBytes(password.Substring(0, 16)), System.Text.Encoding.UTF8.GetBytes(password.Substring(16, 16)), File.ReadAllBytes(filePath));
                    ret.Result = JsonUtility.FromJson<T>(System.Text.Encoding.UTF8.GetString(decryptData));
                    ret.IsSucceed = true;
                }
                catch(Exception) {
                }
            }
        }

        ret.IsFinish = true; // 一応
        return ret;
    }

    public static void DeleteByLocal<T>(string fileName = null, SaveLoadFormat format = SaveLoadFormat.Json)
    {
        var filePath = GetFilePath<T>(fileName, format);
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }
    }
    /// <summary>
    /// Unlike the generic overload, the name is used as given, with no fallback to a type name.
    /// </summary>
    public static void DeleteByLocal(string fileName, SaveLoadFormat format = SaveLoadFormat.Json)
    {
        var filePath = GetFilePath(fileName, format);
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// Deletes the files first, then clears the singletons, so the in-memory copies do not carry
    /// the deleted data forward.
    /// </summary>
    public static void DeleteByLocalAll()
    {

        DeleteByLocal<UserIdentifier.Body>();
        DeleteByLocal<LocalSaveData.Body>();

        // map
        {
            DeleteByLocal<MapLocalCacheData>();
            DeleteByLocal<MapMultiLocalCacheData>();
            DeleteByLocal<Telemetry.MessageCache>();
            // Passing an explicit name stores this cache at UserData/unSendLocalMesh.json rather
            // than under the type name.
            DeleteByLocal<HeatMapData.CacheData>("unSendLocalMesh");

            // battle
            BattleCacheData.Delete(BattleGameData.Type.Quest);
            BattleCacheData.Delete(BattleGameData.Type.MultiQuest);
        }

        // Recursive deletion removes everything in the folder, and the Exists check avoids
        // DirectoryNotFoundException.
        if (Directory.Exists(GetFullFolderPath(BigBlock.folderPath_))) {
            Directory.Delete(GetFullFolderPath(BigBlock.folderPath_), true);
        }

        WebOperator.ClearCache();

        // memory
        Singleton<UserIdentifier.Body>.Instance.Clear();
        Singleton<LocalSaveData.Body>.Instance.Clear();
    }

    /// <summary>
    /// Removes only the map and battle quest caches, leaving identity, save data and memory
    /// untouched.
    /// </summary>
    public static void DeleteByLocalQuestData()
    {
        DeleteByLocal<MapLocalCacheData>();
        DeleteByLocal<MapMultiLocalCacheData>();
        BattleCacheData.Delete(BattleGameData.Type.Quest);
        BattleCacheData.Delete(BattleGameData.Type.MultiQuest);
    }

    public static bool Exist<T>(string fileName, SaveLoadFormat format = SaveLoadFormat.Json)
    {
        return File.Exists(GetFilePath<T>(fileName, format));
    }

    public static bool Exist<T>(SaveLoadFormat format = SaveLoadFormat.Json)
    {
        return File.Exists(GetFilePath<T>(format));
    }

    public static string GetFilePath<T>(string fileName, SaveLoadFormat format = SaveLoadFormat.Json)
    {
        if (fileName == null) {
            return GetFilePath<T>(format);
        } else {
            return GetFilePath(fileName, format);
        }
    }

    /// <summary>
    /// The format argument is ignored. Path.Combine returns its second argument when that argument
    /// is absolute, so combining FolderPath again in GetFilePath still gives FolderPath/&lt;type
    /// name&gt;.json.
    /// </summary>
    public static string GetFilePath<T>(SaveLoadFormat format = SaveLoadFormat.Json)
    {
        return GetFilePath(Path.Combine(FolderPath, typeof(T).ToString()), SaveLoadFormat.Json);
    }

    public static string GetFilePath(string fileName, SaveLoadFormat format = SaveLoadFormat.Json)
    {
        // With an empty extension, every format ends in ".json".
        var extension = string.Empty;

        return Path.Combine(FolderPath, fileName + extension + ".json");
    }

    public static string GetFullFolderPath(string folderPath)
    {
        return Path.Combine(FolderPath, folderPath);
    }

    /// <summary>
    /// For example, FolderPath/x/y.json becomes /x/y, with the leading separator kept. Replace
    /// removes every occurrence of FolderPath, not only a leading one.
    /// </summary>
    public static string GetRelativePathWithoutExtension(string fullPath)
    {
        fullPath = Path.Combine(Path.GetDirectoryName(fullPath), Path.GetFileNameWithoutExtension(fullPath));
        return fullPath.Replace(FolderPath, string.Empty);
    }

    [System.Diagnostics.Conditional("NO_ENCRYPTION")]
    private static void NO_PASSWARD(ref string password) {
    }
}

/// <summary>
/// Unity coroutines that yield this object wait while keepWaiting is true, that is, until IsFinish
/// is set.
/// </summary>
public class SaveRequest<T> : CustomYieldInstruction, IDisposable
{
    public SaveRequest()
    {
        IsFinish = false;
    }

    public bool IsFinish { get; set; }

    public override bool keepWaiting { get { return !IsFinish; } }

    public void Dispose()
    {
    }
}

/// <summary>
/// Result is meaningful only when IsSucceed is true; keepWaiting releases a yielding coroutine once
/// IsFinish is set.
/// </summary>
public class LoadRequest<T> : CustomYieldInstruction, IDisposable
{
    public LoadRequest()
    {
        IsFinish = false;
    }

    public bool IsFinish { get; set; }
    public bool IsSucceed { get; set; }
    public T Result { get; set; }

    public override bool keepWaiting { get { return !IsFinish; } }

    public void Dispose()
    {
    }
}

/// <summary>
/// Assigning IsSucceed also sets IsFinish, so one assignment completes the result; IsFinish can be
/// set directly only inside the assembly.
/// </summary>
public class SaveLoadResult
{
    private bool succeed_;

    public bool IsFinish { get; internal set; }

    public bool IsSucceed {
        get { return succeed_; }
        set { IsFinish = true; succeed_ = value; }
    }
}
