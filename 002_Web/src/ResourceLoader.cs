/*
 * Routes every asset and scene load through one ICore instance. Synchronous loads check cache_ by
 * full path first and call the core only on a miss, recording what it returns. Async loads and
 * LoadAll always call the core and then record the results. The LoadAndInstantiate overloads load
 * and then clone, and the id overloads turn the id into its decimal name first.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using ResourceLoaders;

using Object = UnityEngine.Object;

/// <summary>
/// Static front of the resource back end. A name and a DataFolder make a path under the asset
/// bundle sources ("Ability" in DataFolder.Ability is "Ability/Ability"); the current ICore loads
/// it, and every loaded asset is recorded in cache_.
/// </summary>
public static class ResourceLoader
{
    /// <summary>
    /// The folders under the asset bundle sources; each one is named after its value, Root is the
    /// sources themselves.
    /// </summary>
    public enum DataFolder
    {
        /// <summary>
        /// Root adds no folder, so names loaded from it are used as they are.
        /// </summary>
        Root,
        Ability,
        AbnormalState,
        ActionPoint,
        ActionPointIcon,
        Aragami,
        AragamiCommand,
        AssistAction,
        AssistCharacter,
        AssistCommand,
        AssistVoice,
        BannerImage,
        BasicCommand,
        Battle,
        BattleAragami,
        BattleAreaEffect,
        BattleAssistCutin,
        BattleCutin,
        BattleEnemyGroup,
        BattleField,
        BattleParameter,
        BattleUI,
        BattleYaorozu,
        Bgm,
        BgmLoopPoint,
        BulletEffectSeSet,
        ChaIcon,
        ChaImage,
        Challenge,
        Character,
        CharacterSD,
        ComboTable,
        CommandTable,
        CommonUI,
        CounterAction,
        Effect,
        EnhanceTable,
        Equipment,
        Event,
        EventBonus,
        EventFogPrefab,
        EventPresentTable,
        EventReward,
        ExpTable,
        FreeMapActionPoint,
        Gacha,
        GachaBonusDischarge,
        GachaDischarge,
        GachaRollTable,
        GraceMatching,
        HitEffectSeSet,
        HomeBannerImage,
        IconSprite,
        LotteryCard,
        MapAction,
        MapField,
        MapItem,
        MapParameter,
        MapUI,
        Material,
        Me,
        Mission,
        Motion,
        MotionPattern,
        MoveMotion,
        PresentItem,
        ProhibitedWord,
        Purchase,
        PurchaseItemSet,
        Quest,
        Quiz,
        RewardTable,
        Se,
        ShopTable,
        SkillCommand,
        SpecialCommand,
        SpiritBallCost,
        SpiritBallPrice,
        Voice,
        WarTicket,
        WebError,
        Yaorozu,
        YaorozuMessageTable,
    }

    /// <summary>
    /// Shared by every load here: Load and Load&lt;T&gt; read it by path, while LoadAsync and
    /// LoadAll only add to it.
    /// </summary>
    internal static Cache cache_ = new Cache();

    /// <summary>
    /// All loading below goes through this core, and the AssetBundleMap property reads and sets its
    /// map.
    /// </summary>
    private static ICore core_ = new AssetBundleCore();

    public static AssetBundleMap AssetBundleMap
    {
        get { return core_.AssetBundleMap; }
        set { core_.AssetBundleMap = value; }
    }

    /// <summary>
    /// Root gives an empty string, any other folder its name and a slash.
    /// </summary>
    public static string GetFolderPath(DataFolder folder)
    {
        // The enum value concatenates as its name: Ability gives "Ability/", and Root gives "".
        return folder == DataFolder.Root ? string.Empty : folder + "/";
    }

    public static string GetIdString(int id, DataFolder folder)
    {
        // The decimal id: 12 becomes "12", so Load(12, DataFolder.Ability) asks for "Ability/12".
        return id.ToString();
    }

    public static string GetFullPath(string name, DataFolder folder)
    {
        return GetFolderPath(folder) + name;
    }

    public static Object Load(string name, DataFolder folder = DataFolder.Root)
    {
        var path = GetFullPath(name, folder);
        var result = cache_.GetFromFile(path);
        // On a cache miss the core loads the path, and its result is recorded under that path for
        // the next call.
        if (result == null)
        {
            result = core_.Load(path);
            cache_.AddAtFile(path, result);
        }
        return result;
    }

    public static Object Load(int id, DataFolder folder)
    {
        return Load(GetIdString(id, folder), folder);
    }

    /// <summary>
    /// A cached asset that is still alive is returned as it is. Returns null when the map has no such asset or it
    /// can't be had as T.
    /// </summary>
    public static T Load<T>(string name, DataFolder folder = DataFolder.Root) where T : Object
    {
        var path = GetFullPath(name, folder);
        // Same flow as Load, with a typed cache lookup and a typed core load.
        var result = cache_.GetFromFile<T>(path);
        if (result == null)
        {
            result = core_.Load<T>(path);
            cache_.AddAtFile(path, result);
        }
        return result;
    }

    public static T Load<T>(int id, DataFolder folder = DataFolder.Root) where T : Object
    {
        return Load<T>(GetIdString(id, folder), folder);
    }

    /// <summary>
    /// The action is called once the asset is loaded; never when the map has no such asset.
    /// </summary>
    public static void LoadAsync<T>(string name, Action<T> action, DataFolder folder = DataFolder.Root) where T : Object
    {
        var path = GetFullPath(name, folder);
        // There is no cache lookup, so each call reaches the core; the result is recorded before
        // action runs, so the cache already holds it by then.
        core_.LoadAsync<T>(path, result =>
        {
            cache_.AddAtFile(path, result);
            action(result);
        });
    }

    public static void LoadAsync<T>(int id, Action<T> action, DataFolder folder = DataFolder.Root) where T : Object
    {
        LoadAsync<T>(GetIdString(id, folder), action, folder);
    }

    public static T[] LoadAll<T>(DataFolder folder) where T : Object
    {
        // An empty name makes the path the folder path itself, e.g. "Ability/".
        return LoadAll<T>(string.Empty, folder);
    }

    public static T[] LoadAll<T>(string path, DataFolder folder) where T : Object
    {
        // The folder and path are joined, so path "Sub" in Ability gives "Ability/Sub".
        var results = core_.LoadAll<T>(GetFullPath(path, folder));
        foreach (var result in results)
        {
            // Each result is recorded with Add rather than under a path.
            cache_.Add(result);
        }
        return results;
    }

    public static T LoadAndInstantiate<T>(string name, DataFolder folder = DataFolder.Root, Transform parent = null, bool worldPositionStay = true, bool removeCloneSuffix = false) where T : Object
    {
        var original = Load<T>(name, folder);
        // A load that returns null gives null, and nothing is instantiated.
        return original == null ? null : original.Instantiate(parent, worldPositionStay, removeCloneSuffix);
    }

    public static T LoadAndInstantiate<T>(string name, DataFolder folder, bool removeCloneSuffix) where T : Object
    {
        // No parent, and the world position is kept.
        return LoadAndInstantiate<T>(name, folder, null, true, removeCloneSuffix);
    }

    public static T LoadAndInstantiate<T>(string name, Transform parent, bool worldPositionStay = true, bool removeCloneSuffix = false) where T : Object
    {
        // Loads from Root, so name is the full path.
        return LoadAndInstantiate<T>(name, DataFolder.Root, parent, worldPositionStay, removeCloneSuffix);
    }

    public static T LoadAndInstantiate<T>(int id, DataFolder folder, Transform parent = null, bool worldPositionStay = true, bool removeCloneSuffix = false) where T : Object
    {
        return LoadAndInstantiate<T>(GetIdString(id, folder), folder, parent, worldPositionStay, removeCloneSuffix);
    }

    public static T LoadAndInstantiateById<T>(int id, DataFolder folder, Transform parent = null, bool worldPositionStay = true, bool removeCloneSuffix = false) where T : Object
    {
        // Same as the id overload of LoadAndInstantiate.
        return LoadAndInstantiate<T>(id, folder, parent, worldPositionStay, removeCloneSuffix);
    }

    public static void UnloadAsset(Object assetToUnload)
    {
        // Passed to the core; cache_ is not touched here.
        core_.UnloadAsset(assetToUnload);
    }

    public static IObservable<Unit> LoadSceneAsync(string nameOrPath, LoadSceneMode mode)
    {
        // Scene loads go to the core alone and never use cache_.
        return core_.LoadSceneAsync(nameOrPath, mode);
    }

    public static IObservable<Unit> LoadMainScene(MainScene scene, LoadSceneMode mode = LoadSceneMode.Single)
    {
        return core_.LoadMainScene(scene, mode);
    }
}
