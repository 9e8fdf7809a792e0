/*
 * Carries a target menu scene and an optional payload across a scene load on one persistent
 * object. Create destroys any earlier holder before making a new one.
 */
using System;
using UnityEngine;

public class MenuSceneDeliverParam : SingletonBehaviour<MenuSceneDeliverParam>
{
	public static void Create(MenuManager.Scene sceneId, object deliverObject = null)
	{
		MenuSceneDeliverParam.Destroy();
		GameObject gameObject = new GameObject("DontDestroyMenuDeliverParam");
		// DontDestroyOnLoad keeps the holder alive through the Single-mode scene loads that follow
		// Create in the sortie code.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		MenuSceneDeliverParam menuSceneDeliverParam = gameObject.AddComponent<MenuSceneDeliverParam>();
		menuSceneDeliverParam.SceneId = sceneId;
		menuSceneDeliverParam.DeliverObject = deliverObject;
	}

	public static void Destroy()
	{
		if (!SingletonBehaviour<MenuSceneDeliverParam>.IsValid)
		{
			return;
		}
		UnityEngine.Object.Destroy(SingletonBehaviour<MenuSceneDeliverParam>.Instance.gameObject);
	}

	public MenuManager.Scene SceneId { get; private set; }

	public object DeliverObject { get; private set; }

	public const string name_ = "DontDestroyMenuDeliverParam";
}
