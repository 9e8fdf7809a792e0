/*
 * Holds the panel object given to Initialize. SetActive does nothing before that call, but Root
 * needs the object to be set.
 */
using UnityEngine;

public abstract class BlacksmithBase
{
	protected void Initialize(GameObject gameObject)
	{
		object_ = gameObject;
	}

	public void SetActive(bool isActive)
	{
		if (object_ == null)
		{
			return;
		}

		object_.SetActive(isActive);
	}

	public Transform Root { get { return object_.transform; } }


	private GameObject object_ = null;
	private GameObject origin_;
}
