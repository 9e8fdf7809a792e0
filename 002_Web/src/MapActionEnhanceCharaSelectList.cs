/*
 * Fills up to three plate slots, the first children of the given object, with plates for the
 * non-null members of the current party, and reports which plate the player selected. ShowCharList
 * must run before the selection getters, since they read the list it builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MapActionEnhanceCharaSelectList
{
	private Transform transform_;

	private GameObject instanceObject_;

	private List<MapActionEnhanceCharaPlate> charaPlateList_;

	public MapActionEnhanceCharaSelectList(GameObject gameobj)
	{
		instanceObject_ = gameobj;
		transform_ = instanceObject_.transform;
	}

	public void SetActive(bool active)
	{
		if ((bool)instanceObject_)
		{
			instanceObject_.SetActive(active);
		}
	}

	public void ShowCharList(UnityAction action)
	{
		// The old plates release their icons first because the new plates reuse the same child
		// slots.
		ClearPlateList();
		int num = 0;
		charaPlateList_ = new List<MapActionEnhanceCharaPlate>();
		List<QuestCharacterData> partyList = MapBody.GetGameData().PartyList;
		foreach (QuestCharacterData item in partyList)
		{
			if (num >= 3)
			{
				break;
			}
			// Null party entries are skipped without using a slot, so plates fill children 0, 1
			// and 2 in order.
			if (item != null)
			{
				charaPlateList_.Add(new MapActionEnhanceCharaPlate(transform_.GetChild(num), item, action));
				num++;
			}
		}
	}

	/// <summary>
	/// Returns the first plate flagged IsSelect, or null when none was clicked.
	/// </summary>
	public QuestCharacterData GetSelectCharaData()
	{
		foreach (MapActionEnhanceCharaPlate charaPlate in charaPlateList_)
		{
			if (charaPlate.IsSelect)
			{
				return charaPlate.QuestChaData;
			}
		}
		return null;
	}

	public EnhanceData GetSelectCharaEnhanceData()
	{
		foreach (MapActionEnhanceCharaPlate charaPlate in charaPlateList_)
		{
			if (charaPlate.IsSelect)
			{
				return charaPlate.NextEnhanceData;
			}
		}
		return null;
	}

	private void ClearPlateList()
	{
		if (!charaPlateList_.IsNullOrEmpty())
		{
			foreach (MapActionEnhanceCharaPlate charaPlate in charaPlateList_)
			{
				charaPlate.DestroyCharaIcon();
			}
			charaPlateList_.Clear();
		}
	}
}
