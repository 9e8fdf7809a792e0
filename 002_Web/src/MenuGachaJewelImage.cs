/*
 * Switches every jewel slot under a root between a small and a big jewel image, depending on the
 * gacha type. The constructor records the JewelImage and JewelBig objects of each direct child.
 * SetType shows the small ones for a single pull and the big ones for any other type.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuGachaJewelImage
{
	//==================================================================================================================
	// variable:
	//==================================================================================================================
	List< Impl > impls_;

	//==================================================================================================================
	// function:
	//==================================================================================================================
	public MenuGachaJewelImage(Transform root)
	{
		// With a null root the list is never created.
		if(root == null) { return; }

		impls_ = new List< Impl >();

		for(int i=0; i<root.childCount; ++i)
		{
			Transform child = root.GetChild(i);
			if(child == null) { continue; }

			Impl loop = new Impl();
			loop.small_ = child.Find("JewelImage").gameObject;
			loop.big_ = child.Find("JewelBig").gameObject;

			impls_.Add(loop);
		}
	}

	public void SetType(MenuGacha.Type typeId)
	{
		// Only MenuGacha.Type.Single counts as small; every other type shows JewelBig.
		bool isSmall = (typeId == MenuGacha.Type.Single);
		foreach(Impl loop in impls_)
		{
			loop.small_.SetActive(isSmall);
			loop.big_.SetActive(!isSmall);
		}
	}

	//==================================================================================================================
	// class:
	//==================================================================================================================
	private class Impl
	{
		public GameObject small_;
		public GameObject big_;
	}
}
