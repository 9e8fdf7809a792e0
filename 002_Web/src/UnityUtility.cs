/*
 * GameObject helpers for removing a component and setting a layer through a whole hierarchy.
 */
using UnityEngine;

public static class UnityUtility
{
	/**
	 * コンポーネントを削除する
	 */
	public static void RemoveComponent<T>(GameObject target) where T : MonoBehaviour
	{
		if (target != null)
		{
			// GetComponent finds one match, so only one component of T is removed per call.
			T	component	= target.GetComponent<T>();
			if (component != null)
			{
				Object.Destroy(component);
			}
		}
	}

	public static void SetLayerRecursively( this GameObject self, int layer )
	{
		self.layer = layer;

		foreach ( Transform child in self.transform )
		{
			child.gameObject.SetLayerRecursively( layer );
		}
	}
}
