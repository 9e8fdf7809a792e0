/*
 * Creates and caches one scenario dialog per design type and passes message or picture requests on
 * to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using starling;

public class MapScenarioDialogManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by the integer value of DesignDialogType, so the enum order must match the order of
	/// these prefabs.
	/// </summary>
	CachedGameObject[] dialogPrefabs_ = new CachedGameObject[]
	{
		new CachedGameObject("UI/Dialog/DialogScroll"),
		new CachedGameObject("UI/Dialog/DialogAncientDocument"),
		new CachedGameObject("UI/Dialog/DialogStoneMonument"),
	};
	Dictionary<DesignDialogType, MapScenarioDialog> dialogList_ = new Dictionary<DesignDialogType, MapScenarioDialog>();

	public IEnumerator ShowMessage(DesignDialogType type, string message)
	{
		yield return GetDialog(type).ShowSimple(message);
	}

	public IEnumerator ShowPicture(DesignDialogType type, string imageFile)
	{
		yield return GetDialog(type).ShowPicture(imageFile);
	}

	MapScenarioDialog GetDialog(DesignDialogType type)
	{
		if (!dialogList_.ContainsKey(type))
		{
			// A new dialog gets MapScenarioDialog added at runtime and shares this object's
			// Tapguard, which it uses to block input while it is open.
			var go = GameObject.Instantiate<GameObject>(this.dialogPrefabs_[(int)type].I, this.transform, false);
			var dialog = go.AddComponent<MapScenarioDialog>();
			dialog.CachedTapguard = GetComponent<Tapguard>();
			dialogList_.Add(type, dialog);
			return dialog;
		}
		return dialogList_[type];
	}
}
