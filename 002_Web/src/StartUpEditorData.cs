/*
 * Holds serializable settings for the battle and map start-up editors. BattleStartUpCharaData
 * reduces a battle character to its id, level, current HP and SP, enhance rank and equipment ids.
 * It can also be built from master data through a temporary YaorozuData.
 * BattleStartUpEditorData.Save writes the top screen settings, enemy group, party and assist ids
 * to local storage. MapStartUpEditorData stores the quest, start location, party and assist ids,
 * with a default party from MapStartUpInitPartyData. IsStartable checks these settings before a
 * map run.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// バトル起動エディタのトップ画面の設定
/// </summary>
[System.Serializable]
public class BattleStartUpTopData
{
	public int focusTabIndex_;
	public bool isOnDamageCalcLog_;
	public bool isOnCacheCheck_;

	/// <summary>
	/// Only the two flags are set, so focusTabIndex_ keeps the int default of 0.
	/// </summary>
	public BattleStartUpTopData()
	{
		isOnDamageCalcLog_ = false;
		isOnCacheCheck_ = false;
	}
}

/// <summary>
/// 保存用のキャラクターデータ
/// </summary>
[System.Serializable]
public class BattleStartUpCharaData
{
	public int charaid_;
	public int charaLevel_;
	public int currentHp_;
	public int currentSp_;
	public int enhanceRank_;
	public List<int> equipIdList_;

	public BattleStartUpCharaData()
	{
	}

	public BattleStartUpCharaData(BattleYaorozuData chara)
	{
		charaid_ = chara.MasterData.id_;
		charaLevel_ = chara.CharaData.Level;
		currentHp_ = chara.Status.Hp;
		currentSp_ = chara.Status.Sp;
		enhanceRank_ = chara.YaorozuData.EnhancedRank;

		// 装備されているもののIDのみ保存する
		equipIdList_ = chara.YaorozuData.EquipmentStatus
			.Where(x => x != null && x.MasterData != null)
			.Select(x => x.MasterId)
			.ToList();
	}

	/// <summary>
	/// マスターデータから生成
	/// </summary>
	public static BattleStartUpCharaData Load(YaorozuMasterData yaorozu, EquipmentMasterData equip1, EquipmentMasterData equip2)
	{
		// A null master yields null instead of a character entry.
		if (yaorozu == null)
		{
			return null;
		}

		var equips = new List<EquipmentData>();
		ListEx.AddNotNull(equips, new EquipmentData(equip1));
		ListEx.AddNotNull(equips, new EquipmentData(equip2));

		var yaorozuData = new YaorozuData(yaorozu, equips.ToArray());
		// Building through BattleYaorozuData reuses the main constructor, so level, HP and SP come
		// from that object's initial state.
		return new BattleStartUpCharaData(new BattleYaorozuData(yaorozuData));
	}
}

/// <summary>
/// バトル起動エディタの保存データ
/// </summary>
public class BattleStartUpEditorData
{
	public BattleStartUpTopData topData_;
	public int enemyGroupNo_;
	public List<BattleStartUpCharaData> partyList_;
	public List<int> assistCharaIdList_;

	/// <summary>
	/// 保存
	/// </summary>
	public static void Save(BattleStartUpTopData topData, int enemyGroupNo, List<BattleYaorozuData> partyList, List<AssistCharacterData> assistCharaList)
	{
		// Null party slots are skipped, so a four-slot party with one empty slot saves three
		// entries. The returned save operation is not waited on here.
		SaveLoadUtility.SaveByLocal(new BattleStartUpEditorData()
		{
			topData_ = topData,
			enemyGroupNo_ = enemyGroupNo,
			partyList_ = partyList.Where(p => p != null).Select(x => new BattleStartUpCharaData(x)).ToList(),
			assistCharaIdList_ = assistCharaList.Select(x => x.MasterData.Id).ToList(),
		});
	}
}

/// <summary>
/// Map start-up character entry holding a string id and a level.
/// </summary>
[System.Serializable]
public class MapStartUpCharaData
{
	public string charaId_;
	public int charaLevel_;
}

/// <summary>
/// マップ起動エディタの保存データ
/// </summary>
[System.Serializable]
public class MapStartUpEditorData
{
	public int questId_;
	public Location startLatLong_;
	public List<BattleStartUpCharaData> partyList_;
	public bool isUseCache_;
	public List<int> assistIdList_ = new List<int>();

	/// <summary>
	/// Default settings are Geometry.OtsukaLocation, quest 70000 and the party from
	/// MapStartUpInitPartyData.Load.
	/// </summary>
	public MapStartUpEditorData()
	{
		startLatLong_ = Geometry.OtsukaLocation;
		questId_ = 70000;
		partyList_ = MapStartUpInitPartyData.Load();
		isUseCache_ = false;
	}

	/// <summary>
	/// The party goes through SetParty, so null slots are dropped. The assist ids keep their
	/// empty-list initialiser.
	/// </summary>
	public MapStartUpEditorData(int questId, Location startLatLong, List<BattleYaorozuData> partyList, bool isUseCache)
	{
		questId_ = questId;
		startLatLong_ = startLatLong;
		SetParty(partyList);
		isUseCache_ = isUseCache;
	}

	/// <summary>
	/// 開始できる設定か
	/// </summary>
	public bool IsStartable(out string message)
	{
		// Each failed check appends its own message, so all failures are reported together. For
		// example, a bad quest id plus a three-member party gives "Invalid QuestId. Invalid Party
		// Num. " and false.
		bool isStartable = true;
		message = string.Empty;

		if (!UniqueMasterData.IsValidId(questId_))
		{
			message += "Invalid QuestId. ";
			isStartable = false;
		}

		// Exactly four entries are required. Because SetParty drops nulls, a party with any empty
		// slot fails here.
		if (partyList_ == null || partyList_.Count != 4)
		{
			message += "Invalid Party Num. ";
			isStartable = false;
		}

		if (!Geometry.IsValidLocation(startLatLong_))
		{
			message += "Location is out of range. ";
			isStartable = false;
		}

		if (isStartable)
		{
			message = "OK";
		}

		return isStartable;
	}

	/// <summary>
	/// パーティを設定
	/// </summary>
	public void SetParty(List<BattleYaorozuData> partyList)
	{
		// The list is rebuilt, not appended to, so each call replaces the previous party.
		partyList_ = new List<BattleStartUpCharaData>();

		foreach (var yaorozu in partyList)
		{
			if (yaorozu == null)
			{
				continue;
			}

			partyList_.Add(new BattleStartUpCharaData(yaorozu));
		}
	}

	/// <summary>
	/// アシストを設定
	/// </summary>
	public void SetAssist(IEnumerable<AssistCharacterData> assistList)
	{
		// Assist characters are kept by master id only.
		assistIdList_ = assistList.Select(x => x.MasterData.Id).ToList();
	}
}

/// <summary>
/// マップ起動エディタの初期パーティ
/// </summary>
public class MapStartUpInitPartyData
{
	/// <summary>
	/// Builds the default party from fixed master ids, with 0 passed for both equipment ids. If a
	/// master loads as null, BattleStartUpCharaData.Load returns null for that entry, which is
	/// passed to AddNotNull.
	/// </summary>
	public static List<BattleStartUpCharaData> Load()
	{
		var initList = new List<MapStartUpInitCharaData>();
		initList.Add(new MapStartUpInitCharaData(20002, 0, 0));
		initList.Add(new MapStartUpInitCharaData(20003, 0, 0));
		initList.Add(new MapStartUpInitCharaData(20004, 0, 0));
		initList.Add(new MapStartUpInitCharaData(20005, 0, 0));

		var party = new List<BattleStartUpCharaData>();
		foreach (var chara in initList)
		{
			ListEx.AddNotNull(party, BattleStartUpCharaData.Load(chara.yaorozu_, chara.equip1_, chara.equip2_));
		}

		return party;
	}

	class MapStartUpInitCharaData
	{
		public YaorozuMasterData yaorozu_;
		public EquipmentMasterData equip1_;
		public EquipmentMasterData equip2_;

		public MapStartUpInitCharaData(int yaorozu, int equip1, int equip2)
		{
			// Master data is resolved once per entry in the constructor.
			yaorozu_ = YaorozuMasterData.Load(yaorozu);
			equip1_ = EquipmentMasterData.Load(equip1);
			equip2_ = EquipmentMasterData.Load(equip2);
		}
	}
}
