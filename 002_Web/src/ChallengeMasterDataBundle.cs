/*
 * Loads and validates challenge definitions. A challenge's view condition is another challenge in
 * this same bundle. Its clear condition id is read as an event, yaorozu, equipment or quest id
 * depending on the challenge type. The bundle is read through UniqueMasterData.LoadResource, and a
 * debug-only helper returns a random sample.
 */
using UnityEngine;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

public class ChallengeMasterDataBundle : MasterDataBundle<ChallengeMasterData>
{
  public const string fileName_ = "Challenge";
  protected override void VALID_CHECK_IMPL(int index, ChallengeMasterData element)
  {
    // A row needs a positive reward count and a valid reward item. Its view condition must not
    // point at itself and must resolve to a challenge in this bundle; the last argument is true
    // for that check.
    ASSERT_CHECK_IS_TRUE(element.itemNum_ > 0, "ItemNum");

    ASSERT_CHECK_IS_TRUE(UserPossessionData.IsValidItem(element.itemType_, element.itemId_), "Reward Item");

    ASSERT_CHECK_IS_TRUE(element.id_ != element.viewConditionId_, "Loop ViewConditionId");

    ASSERT_CHECK<ChallengeMasterData>(Load, element.viewConditionId_, "ViewConditionId", true);

    ASSERT_CHECK_IS_TRUE(TYPE_CHECK(element.type_, element.clearConditionId_), "Challenge Type({0} : {1})".Formats(element.type_, element.clearConditionId_));
  }

  /// <summary>
  /// Picks the table that must contain the id based on the challenge type. For example, QuestClear
  /// with id 12 passes only if QuestMasterData.Load(12) is non-null. Types not listed return true
  /// without any check.
  /// </summary>
  private bool TYPE_CHECK(ChallengeType type, int id)
  {
    switch (type)
    {
    case ChallengeType.EventYaorozuGetRate:
    case ChallengeType.EventYaorozuLevel:
    case ChallengeType.EventLikabilityCount:
    case ChallengeType.EventGraceCount:
    case ChallengeType.EventEquipmentGetCount:
    case ChallengeType.EventReinforceCount:
    case ChallengeType.EventReinforceLevel:
      return EventMasterData.Load(id) != null;
    case ChallengeType.SpecificYaorozuGetCount:
    case ChallengeType.SpecificYaorozuLevel:
    case ChallengeType.SpecificYaorozuEnhanceCount:
    case ChallengeType.SpecificLikabilityCount:
    case ChallengeType.SpecificGraceCount:
      return YaorozuMasterData.Load(id) != null;
    case ChallengeType.SpecificEquipmentGetCount:
    case ChallengeType.SpecificReinforceCount:
      return EquipmentMasterData.Load(id) != null;
    case ChallengeType.QuestClear:
      return QuestMasterData.Load(id) != null;
    }

    return true;
  }

  public static ChallengeMasterData Load(int id)
  {
    if (!UniqueMasterData.IsValidId(id))
      return null;

    var find = Load().values_.FirstOrDefault(x => x.id_ == id);
    return find;
  }

  public static ChallengeMasterDataBundle Load()
  {
    return UniqueMasterData.LoadResource<ChallengeMasterDataBundle>(fileName_, ResourceLoader.DataFolder.Challenge);
  }

  /// <summary>
  /// Calls to this method are compiled away unless TL_DEBUG is defined. Ordering by a fresh Guid
  /// shuffles the rows, and Take returns fewer than num if the bundle is smaller. ret is replaced,
  /// not appended to.
  /// </summary>
  [Conditional("TL_DEBUG")]
  public static void LOAD_RANDOM(int num, ref List<ChallengeMasterData> ret)
  {
    ret = Load().values_.OrderByDescending(x => System.Guid.NewGuid()).Take(num).ToList();
  }
}
