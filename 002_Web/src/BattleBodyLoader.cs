/*
 * Loads the Battle prefab asynchronously, instantiates it under this object, then removes this
 * loader component.
 */
using UnityEngine;

public class BattleBodyLoader : MonoBehaviour
{
	private void Awake()
	{
		ResourceLoader.LoadAsync<GameObject>("Battle", g=>{
			GameObjectEx.Instantiate(g, transform, false, true);
			Destroy(this);
		}, ResourceLoader.DataFolder.BattleUI);
	}
}
