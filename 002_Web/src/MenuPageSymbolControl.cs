/*
 * Switches one page indicator between its lit and unlit child objects, found by path under a root
 * transform; SetDeactive hides both.
 */
using UnityEngine;

public class MenuPageSymbolControl
{
	private GameObject on_;
	private GameObject off_;

	public MenuPageSymbolControl(Transform root, string onPath, string offPath)
	{
		Root = root;
		on_ = Root.Find(onPath).gameObject;
		off_ = Root.Find(offPath).gameObject;
	}

	public Transform Root { get; private set; }

	public void LightOn(bool isOn)
	{
		on_.SetActive(isOn);
		off_.SetActive(!isOn);
	}

	public void SetDeactive()
	{
		on_.SetActive(false);
		off_.SetActive(false);
	}
}
