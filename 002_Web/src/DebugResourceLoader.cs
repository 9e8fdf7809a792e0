/*
 * Loads resources from under the "Debug/" prefix through ResourceLoader, either as assets or as
 * instances placed under a parent. The ref overloads write their result into the caller's
 * variable. The INSTANTIATE_* methods are Conditional on the debug symbol, so calls to them
 * disappear when it is undefined.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Diagnostics;

public class DebugResourceLoader
{
	[Conditional(DebugPage.macroName_)]
	public static void INSTANTIATE_MENU(Transform parent)
	{
	}

	[Conditional(DebugPage.macroName_)]
	public static void INSTANTIATE_BATTLE(Transform parent)
	{
	}

	[Conditional(DebugPage.macroName_)]
	public static void INSTANTIATE_MAP(Transform parent)
	{
	}

	public static T LOAD_OR_NULL<T>(string name) where T : UnityEngine.Object
	{
		// name is relative to "Debug/", so "X" loads "Debug/X".
		return ResourceLoader.Load<T>("Debug/" + name);
	}

	public static T LOAD_AND_INSTANTIATE_OR_NULL<T>(string path, Transform parent = null, bool worldPositionStay = true, bool removeCloneSuffix = false) where T : UnityEngine.Object
	{
		return ResourceLoader.LoadAndInstantiate<T>("Debug/" + path, parent, worldPositionStay, removeCloneSuffix);
	}

	/// <summary>
	/// Transform-typed shortcut. The debug column constructors use it with worldPositionStay false
	/// and removeCloneSuffix true.
	/// </summary>
	public static Transform LOAD_AND_INSTANTIATE_OR_NULL(string path, Transform parent = null, bool worldPositionStay = true, bool removeCloneSuffix = false)
	{
		return LOAD_AND_INSTANTIATE_OR_NULL<Transform>(path, parent, worldPositionStay, removeCloneSuffix);
	}

	/// <summary>
	/// Loads as a GameObject and hands back its transform. If the load gives null, ret keeps its
	/// previous value.
	/// </summary>
	public static void LOAD_AND_INSTANTIATE(ref Transform ret, string path, Transform parent = null,
		bool worldPositionStay = true, bool removeCloneSuffix = false)
	{
		GameObject obj = null;
		LOAD_AND_INSTANTIATE(ref obj, path, parent, worldPositionStay, removeCloneSuffix);
		if (obj != null) { ret = obj.transform; }
	}

	/// <summary>
	/// Unlike the Transform overload, this always assigns ret, so a null result overwrites the
	/// caller's value.
	/// </summary>
	public static void LOAD_AND_INSTANTIATE<T>(ref T ret, string path, Transform parent = null,
		bool worldPositionStay = true, bool removeCloneSuffix = false) where T : UnityEngine.Object
	{
		ret = LOAD_AND_INSTANTIATE_OR_NULL<T>(path, parent, worldPositionStay, removeCloneSuffix);
	}

	[Conditional(DebugPage.macroName_)]
	static void INSTANTIATE(string path, Transform parent)
	{
	}
}
