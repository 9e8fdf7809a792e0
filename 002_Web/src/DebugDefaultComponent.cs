/*
 * Instantiates debug UI prefabs from "_Common/Default/" under a parent and returns the requested
 * component, either the button's or the scroll table's.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class DebugDefaultComponent
{
	public static Button NewButton(string text = "text", Transform parent = null)
	{
        var btn = Create<Button>("DebugButton", parent, false, true);
        btn.GetComponentInChildren<Text>().text = text;
        return btn;
	}
    public static ScrollRect NewScrollRect(Transform parent)
    {
        return Create<ScrollRect>("DebugScrollTable", parent, false, true);
    }
    public static T NewScrollRect<T>(Transform parent) where T : Component
    {
        return NewScrollRect(parent).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The prefab name is appended to the folder, so "DebugButton" loads
    /// "_Common/Default/DebugButton". The public factories pass worldPositionStay false and
    /// removeCloneSuffix true.
    /// </summary>
    private static T Create<T>(string name, Transform parent = null, bool worldPositionStay = true, bool removeCloneSuffix = false) where T : UnityEngine.Object
    {
        return DebugResourceLoader.LOAD_AND_INSTANTIATE_OR_NULL<T>(string.Format("_Common/Default/{0}", name), parent, worldPositionStay, removeCloneSuffix);
    }
}
