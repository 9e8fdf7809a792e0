/*
 * Holds one party of three character slots and three assist slots plus an id; the Set overloads
 * keep each member's InParty flag in step with whether a slot holds it.
 */
using System;

using UnityEngine;

[Serializable]
public class PartyData
{
	// 編成枠の数
	public enum Index
	{
		YaorozuEnd = 3,
	}

	[SerializeField]
	int uniqueId_;
	public int UniqueId { get { return uniqueId_; } set { uniqueId_ = value; } }

	MenuCharacterData[] yaorozuList_ = new MenuCharacterData[3];
	MenuAssistCharacterData[] assistList_ = new MenuAssistCharacterData[3];

	public MenuCharacterData[] YaorozuList
	{
		get { return yaorozuList_; }
	}

	public MenuAssistCharacterData[] AssistList
	{
		get { return assistList_; }
	}

	public PartyData()
	{ }

	/// <summary>
	/// Out-of-range indexes are clamped, not rejected: index 5 writes slot 2 and -1 writes slot 0.
	/// The displaced member loses InParty before the new one gains it.
	/// </summary>
	public void Set(MenuCharacterData newData, int index)
	{
		var slot = Mathf.Clamp(index, 0, yaorozuList_.Length - 1);

		var v = yaorozuList_[slot];
		if (v != null) { v.InParty = false; }

		yaorozuList_[slot] = newData;

		if (newData != null) { newData.InParty = true; }

	}

	public void Set(MenuAssistCharacterData newData, int index)
	{
		var slot = Mathf.Clamp(index, 0, assistList_.Length - 1);

		var v = assistList_[slot];
		if (v != null) { v.InParty = false; }

		assistList_[slot] = newData;

		if (newData != null) {newData.InParty= true; }
	}
}
