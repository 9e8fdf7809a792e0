using System.Diagnostics;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public static class DebugEditorPrefs
{
	public const string macroName_ = "UNITY_EDITOR";
	[Conditional(macroName_)]
	public static void HAS_KEY(string key, ref bool ret)
	{
#if UNITY_EDITOR
        ret = EditorPrefs.HasKey(key);
#endif
	}

    [Conditional(macroName_)]
    public static void SET_INT(string key, int value)
    {
#if UNITY_EDITOR
        EditorPrefs.SetInt(key, value);
#endif
    }
    [Conditional(macroName_)]
    public static void GET_INT(string key, ref int value)
    {
#if UNITY_EDITOR
        value = EditorPrefs.GetInt(key);
#endif
    }
    [Conditional(macroName_)]
    public static void SET_BOOL(string key, bool value)
    {
#if UNITY_EDITOR
        EditorPrefs.SetBool(key, value);
#endif
    }
    [Conditional(macroName_)]
    public static void GET_BOOL(string key, ref bool value)
    {
#if UNITY_EDITOR
        value = EditorPrefs.GetBool(key);
#endif
    }
    [Conditional(macroName_)]
    public static void SET_FLOAT(string key, float value)
    {
#if UNITY_EDITOR
        EditorPrefs.SetFloat(key, value);
#endif
    }
    [Conditional(macroName_)]
    public static void GET_FLOAT(string key, ref float value)
    {
#if UNITY_EDITOR
        value = EditorPrefs.GetFloat(key);
#endif
    }
    [Conditional(macroName_)]
    public static void SET_STRING(string key, string value)
    {
#if UNITY_EDITOR
        EditorPrefs.SetString(key, value);
#endif
    }
    [Conditional(macroName_)]
    public static void GET_STRING(string key, ref string value)
    {
#if UNITY_EDITOR
        value = EditorPrefs.GetString(key);
#endif
    }
}
