/*
 * Describes one yaorozu. Each record is a UniqueMasterData resource loaded per id from the Yaorozu
 * folder, not from a bundle, and identified by its character's id. Validation checks the links to
 * abilities, skills, special commands, motion patterns, events, enhance tables and other yaorozu,
 * and checks the item type and level limits. The likability helpers all divide by GraceThreshold,
 * which is clamped so that it is never zero.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class YaorozuMasterData : UniqueMasterData
{
	[MasterDataField]
	public CharacterMasterData character_;

	[MasterDataField, SerializeField]
	private int graceThreshold_;

  /// <summary>
  /// The identity comes from the linked character, so character_ must be set before ID is read.
  /// </summary>
  public override object ID {
    get { return character_.id_; }
  }

  /// <summary>
  /// Stored values of 0 or below become 1, which keeps the divisions in the likability helpers from
  /// dividing by zero.
  /// </summary>
  public int GraceThreshold {
    get { return Mathf.Max(1, graceThreshold_); }
  }

	[MasterDataField]
	public YaorozuStatusMasterData status_;

	[MasterDataField]
	public int minLimitLevel_;

	[MasterDataField]
	public int maxLimitLevel_;

	[MasterDataField]
	public ItemType convertItemType_;

	[MasterDataField]
	public int convertItemId_;

	[MasterDataField]
	public int convertItemNum_;

	[MasterDataField]
	public string enhanceTableId_;

  [MasterDataField(IsValueArray = true)]
  public string[] abilityIdList1_;

  [MasterDataField(IsValueArray = true)]
  public string[] abilityIdList2_;

  [MasterDataField(IsValueArray = true)]
  public string[] abilityIdList3_;

  [MasterDataField(IsValueArray = true)]
  public string[] skillIdList1_;

  [MasterDataField(IsValueArray = true)]
  public string[] skillIdList2_;


	[MasterDataField(IsValueArray=true)]
	public string[] specialCommandIdList_;

  /// <summary>
  /// Uses index 1 once likability reaches the threshold, otherwise index 0, capped at the last
  /// entry. For example, with threshold 100, likability 120 gives index 1; with a single entry, the
  /// index stays 0.
  /// </summary>
  public string GetCurrentSpecialCommandId(int likability)
  {
    return specialCommandIdList_[Mathf.Min(specialCommandIdList_.Length - 1, likability >= GraceThreshold ? 1 : 0)];
  }

	[MasterDataField]
	public string kamui1_;

	[MasterDataField]
	public string kamui2_;

	[MasterDataField]
	public string firstAtction_;
  
	[MasterDataField]
	public bool goldFishFlag_;

	[MasterDataField]
	public bool rabbitFlag_;

	[MasterDataField]
	public int motionPetternId_;

	[MasterDataField]
	public bool gachaOnly_;

	[MasterDataField]
	public int eventId_;

	[MasterDataField]
	public Gender gender_;

	[MasterDataField]
	public string description_;

	[MasterDataField]
	public string eventDescription_;

	[MasterDataField]
	public string characterVoice_;

	[MasterDataField]
	public int pictureBookId_;

	[MasterDataField]
	public int sameYaorozuId_;

	[MasterDataField]
	public int groupYaorozuId_;

	[MasterDataField]
	public bool isKatanaFittable_;

	[MasterDataField]
	public bool isPolearmFittable_;

	[MasterDataField]
	public bool isFightingFittable_;

	[MasterDataField]
	public bool isThrowingFittable_;

	[MasterDataField]
	public bool isRitualFittable_;

	[MasterDataField]
	public bool isBookFittable_;

	[MasterDataField]
  public bool isFirearmFittable_;

  [MasterDataField]
  public bool isHeavyClothFittable_;

  [MasterDataField]
  public bool isLightClothFittable_;


  /// <summary>
  /// Returns null for an id that UniqueMasterData rejects. Otherwise it loads that id's resource
  /// from the Yaorozu folder.
  /// </summary>
  public static YaorozuMasterData Load(int id)
  {
    if (!UniqueMasterData.IsValidId(id))
      return null;

    return ResourceLoader.Load<YaorozuMasterData>(id, ResourceLoader.DataFolder.Yaorozu);
  }

  /// <summary>
  /// An empty name loads every YaorozuMasterData resource in the Yaorozu folder.
  /// </summary>
  public static YaorozuMasterData[] LoadAll()
  {
    return ResourceLoader.LoadAll<YaorozuMasterData>("", ResourceLoader.DataFolder.Yaorozu);
  }

  /// <summary>
  /// Rejects the EnemyGroup and Yaorozu item types. The check further down also excludes Equip.
  /// </summary>
  public static bool CHECK_CONVERT_ITEM_TYPE(ItemType type)
  {
    if (type == ItemType.EnemyGroup ||
        type == ItemType.Yaorozu)
      return false;
    return true;
  }

  protected override void VALID_CHECK_IMPL()
  {
    ASSERT_CHECK_IS_NOT_NULL(character_, "Character");

    ASSERT_CHECK_IS_TRUE(CHECK_CONVERT_ITEM_TYPE(convertItemType_), convertItemType_, "ConvertItemType");

    foreach (var x in IEnumerableEx.Concat(new IEnumerable<string>[] { abilityIdList1_, abilityIdList2_, abilityIdList3_ })) {
      ASSERT_CHECK(AbilityMasterData.Load, x, "Ability", false);
    }

    foreach (var x in IEnumerableEx.Concat(new IEnumerable<string>[] { skillIdList1_, skillIdList2_ })) {
      ASSERT_CHECK(SkillCommandMasterData.LoadSkill, x, "Skill", false);
    }

    // Motion pattern and enhance table checks pass false. Event and same-yaorozu checks pass true.
    ASSERT_CHECK(MotionPatternMasterData.Load, motionPetternId_, "MotionPattern", false);

    ASSERT_CHECK(EventMasterData.Load, eventId_, "EventId", true);

    ASSERT_CHECK(YaorozuMasterData.Load, sameYaorozuId_, "SameYaorozuId", true);

    ASSERT_CHECK(EnhanceTableDataBundle.Load, enhanceTableId_, "EnahanceTable", false);

    // specialCommandIdList_
    ASSERT_CHECK_IS_TRUE(specialCommandIdList_.Length == 2, specialCommandIdList_.Length, "num of SpecialCommand must be equal to 2");
    foreach (var x in specialCommandIdList_) {
      ASSERT_CHECK(SkillCommandMasterData.LoadSpecial, x, "Special", false);
    }

    ASSERT_CHECK_IS_TRUE(GraceThreshold > 0, GraceThreshold, "GracheThreashold");

    ASSERT_CHECK_IS_TRUE(convertItemType_ != ItemType.Equip && convertItemType_ != ItemType.Yaorozu, convertItemType_, "Invalid ConvertItemType");

    ASSERT_CHECK_IS_TRUE(IsValidName(character_.name_), "InValid Name(Contains \\n) {0} ".Formats(character_.name_));

    // Level limits are checked only for characters outside the aragami-only id range. min 1 with
    // max 80 passes, while min 0, or min 10 with max 5, fails.
    if (!character_.IsAragamiOnly) {
      ASSERT_CHECK_IS_TRUE(0 < minLimitLevel_ && minLimitLevel_ <= maxLimitLevel_, "Invalid LimitLevel min:{0} max:{1}".Formats(minLimitLevel_, maxLimitLevel_));
    }

  }

  private static bool IsValidName(string name)
  {
    return !name.Contains("\n");
  }

  /// <summary>
  /// Returns a floating-point ratio. For example, likability 50 with threshold 200 gives 0.25.
  /// </summary>
  public float GetLikabilityGraceRate(int likabilityVal)
  {
    return (float)likabilityVal / GraceThreshold;
  }

  public int GetLikabilityGracePercent(int likabilityVal)
  {
    // The multiply and divide run in integer arithmetic before FloorToInt, so the result is
    // truncated. For example, likability 1 with threshold 3 gives 100 / 3 = 33.
    return Mathf.FloorToInt(100 * likabilityVal / GraceThreshold);
  }
}
