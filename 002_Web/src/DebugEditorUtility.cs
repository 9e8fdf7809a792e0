using System;
using System.Diagnostics;
using SerializableCollections;
using UnityEngine;
using UnityEngine.Events;
#if UNITY_EDITOR
using UnityEditor;
#endif

public static class DebugEditorUtility
{
    public class OnPingBundleEvent : UnityEvent<Type, object>
    {

    }

    public const string macroName_ = "UNITY_EDITOR";

    public static readonly OnPingBundleEvent OnPingBundleObject = new OnPingBundleEvent();

    [Conditional(macroName_)]
    public static void PING_OBJECT(UnityEngine.Object obj)
    {
#if UNITY_EDITOR && HAS_NUGET_UNITASK
        if (!obj)
        {
            return;
        }
        string path_ = AssetDatabase.GetAssetPath(obj);
        if (String.IsNullOrEmpty(path_))
        {
            return;
        }
        UnityEngine.Object pingObject_ = null;
        if (!AssetPathInformation.TryGetAssetPathInformation(path_, out var info_))
        {
            return;
        }

        switch (info_.ExtensionType)
        {
            case AssetExtensionType.Prefab:
                pingObject_ = AssetKeeper.LOAD<UnityEngine.GameObject>(path_);
                break;
            case AssetExtensionType.Png:
                pingObject_ = AssetKeeper.LOAD<Sprite>(path_);
                break;
            case AssetExtensionType.Asset:
                pingObject_ = AssetKeeper.LOAD<ScriptableObject>(path_);
                break;
            case AssetExtensionType.Mask:
            case AssetExtensionType.JPG:
            case AssetExtensionType.Text:
                break;
        }
        EditorUtility.FocusProjectWindow();
        if (pingObject_)
        {
            Selection.activeObject = pingObject_;
            Selection.activeGameObject = null;
        }
#endif
    }

    [Conditional(macroName_)]
    public static void PING_BUNDLE_OBJECT<T>(System.Object masterData) where T : MasterDataBundle 
    {
        if (masterData == null) return;
        OnPingBundleObject.Invoke(typeof(T), masterData);
    }
}
