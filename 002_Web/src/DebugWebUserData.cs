/*
 * Singleton that holds debug user data: counters for each gacha's 10-shot and 1-shot rolls, and
 * quest resume data. Data reads the singleton's Body. Each counter increment saves the whole Body
 * locally as JSON.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Web;

public class DebugWebUserData : Singleton<DebugWebUserData>
{
	[Serializable]
	public class Body
	{
		[Serializable]
		public class KeyIntValueIntDictionary : SerializableCollections.SerializableDictionary<int, int> { }

		[SerializeField] KeyIntValueIntDictionary gacha10ShotCountTable_ = new KeyIntValueIntDictionary();
		[SerializeField] KeyIntValueIntDictionary gacha1ShotCountTable_ = new KeyIntValueIntDictionary();
		[SerializeField] DebugWebUserDataQuest quest_ = new DebugWebUserDataQuest();
		public DebugWebUserDataQuest Quest { get { return quest_; } }

		public void AddGachaShotCount(GachaRollTableMasterData master)
		{
			if (master == null) { return; }
			// Flag10 decides which counter table is updated.
			var t = master.Flag10 ? gacha10ShotCountTable_ : gacha1ShotCountTable_;
			// A missing id counts from the default, so the first roll of a gacha stores 1.
			t[master.GachaId] = t.GetValueOrDefault(master.GachaId) + 1;
			Save();
		}

		public int Get10ShotGachaNextCount(int gachaMasterId)
		{
			// For an id not seen before, stores 1 and returns it.
			return gacha10ShotCountTable_.GetValueOrAdd(gachaMasterId, 1);
		}

		public int Get1ShotGachaNextCount(int gachaMasterId)
		{
			return gacha1ShotCountTable_.GetValueOrAdd(gachaMasterId, 1);
		}

		public void Save()
		{
			SaveLoadUtility.SaveByLocal<Body>(this, null, SaveLoadFormat.Json, null);
		}
	}

	Body body_;
	public static Body Data { get { return Singleton<DebugWebUserData>.Instance.body_; } }
	/// <summary>
	/// Each instance starts with an empty Body.
	/// </summary>
	public DebugWebUserData() { body_ = new Body(); }

	/// <summary>
	/// Calls compile only where the symbol "FALSE" is defined.
	/// </summary>
	[Conditional("FALSE")]
	public static void Delete() { SaveLoadUtility.DeleteByLocal<Body>(null, SaveLoadFormat.Json); }
}
