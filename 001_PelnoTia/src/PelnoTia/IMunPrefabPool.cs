/*
 * Contract for handing out GameObjects by prefab id, position and rotation, and releasing them.
 */
using UnityEngine;

namespace PelnoTia
{
	public interface IMunPrefabPool
	{
		GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

		void Destroy(GameObject gameObject);
	}
}
