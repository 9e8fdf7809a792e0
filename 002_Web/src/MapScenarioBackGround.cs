/*
 * Shows one map background at a time under this object, loading each prefab from "Bg/Map/" on
 * first use and keeping it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapScenarioBackGround : MonoBehaviour
{
	GameObject currentBg_;
	Dictionary<string, GameObject> bgList_ = new Dictionary<string, GameObject>();

	public string ShowBgName
	{
		get{ return currentBg_ != null ? currentBg_.name : string.Empty; }
	}

	public void Show(string bgPrefabName)
	{
		// Hiding first deactivates the previous background, so switching never leaves two active.
		Hide ();
		currentBg_ = GetOrAddBackGround (bgPrefabName);
		currentBg_.SetActive (true);
	}

	public void Hide()
	{
		if(currentBg_ != null)
		{
			currentBg_.SetActive (false);
			currentBg_ = null;
		}
	}

	/// <summary>
	/// Returns the cached instance when the name was seen before; otherwise it instantiates the
	/// prefab as a child and records it, so each name is loaded once.
	/// </summary>
	GameObject GetOrAddBackGround(string bgPrefabName)
	{
		if (bgList_.ContainsKey (bgPrefabName)) {
			return bgList_ [bgPrefabName];
		} else {
			var go = ResourceLoader.LoadAndInstantiate<GameObject> ("Bg/Map/" + bgPrefabName, this.transform);
			bgList_.Add (bgPrefabName, go);
			return go;
		}
	}
}
