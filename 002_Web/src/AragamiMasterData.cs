/*
 * Holds one aragami (enemy) definition and its bundle, loaded as a single "AragamiMasterData"
 * resource from the Aragami folder. The record links to a character and to lists of ability and
 * command-table ids. The bundle's validation checks each of those links by calling the other
 * master-data loaders, so those tables must be loadable whenever validation runs. Lookup by string
 * id loads the bundle and scans it in order.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class AragamiMasterData
{
	[MasterDataField]
	public string id_;

	/// <summary>
	/// The character is linked through the conversion methods GetID and GetValue, which are named
	/// on CharacterMasterData.
	/// </summary>
	[MasterDataField, MasterDataConvertField(typeof(CharacterMasterData), "GetID", typeof(CharacterMasterData), "GetValue")]
	public CharacterMasterData character_;

  [MasterDataField]
  public string aragamiName_;

	[MasterDataField]
	public int level_;

	[MasterDataField]
	public AragamiStatusMasterData status_;

	[MasterDataField]
	public EnemySize baseSize_;


  [MasterDataField(IsValueArray=true)]
  public string[] abilityIdList_;


  [MasterDataField]
  public float expCoef_;

  [MasterDataField]
  public int dropZenny_;

  [MasterDataField]
  public float dropItemRatePercent_;

  [MasterDataField]
  public string dropItemRewardId_;


  /// <summary>
  /// This field and the fields below are private serialized values with read-only property
  /// accessors, so gameplay code cannot reassign them.
  /// </summary>
  [MasterDataField, SerializeField]
  private int likabilityUpRatePercent_;

  public int LikabilityUpRatePercent {
    get { return likabilityUpRatePercent_; }
  }

  [MasterDataField, SerializeField]
  private int likabilityUpValue_;

  public int LikabilityUpValue {
    get { return likabilityUpValue_; }
  }


  [MasterDataField(IsValueArray=true), SerializeField]
  private int[] commandTableIdList_;

  /// <summary>
  /// This returns the stored array itself, so a caller that changes its elements changes this
  /// record.
  /// </summary>
  public int[] CommandTableIdList {
    get { return commandTableIdList_; }
  }


  [MasterDataField, SerializeField]
  private bool isTargetable_;

  public bool IsTargetable {
    get { return isTargetable_; }
  }


  [MasterDataField, SerializeField]
  private bool isNeutral_;

  public bool IsNeutral {
    get { return isNeutral_; }
  }


  [MasterDataField, SerializeField]
  private bool isDeadStart_;

  public bool IsDeadStart {
    get { return isDeadStart_; }
  }

  [MasterDataField, SerializeField]
  private int motionPetternId_;

  public int MotionPatternId {
    get { return motionPetternId_; }
  }


  public static AragamiMasterData Load(string id)
  {
    return AragamiMasterDataBundle.Load(id);
  }
}

[Serializable]
public class AragamiMasterDataBundle : MasterDataBundle<AragamiMasterData>
{
  public const string fileName_ = "AragamiMasterData";

  /// <summary>
  /// Each row must resolve a character, a drop reward table, every ability id and every command
  /// table. The drop reward check passes true as its last argument, while the ability and
  /// command-table checks pass false.
  /// </summary>
  protected override void VALID_CHECK_IMPL(int index, AragamiMasterData element)
  {
    ASSERT_CHECK_IS_NOT_NULL(element.character_, "CharacterNotFound");

    ASSERT_CHECK(RewardTableMasterData.Load, element.dropItemRewardId_, "RewardId", true);

    // abilityIdList_
    foreach (var x in element.abilityIdList_.SelfOrEmpty())
    {
      ASSERT_CHECK(AbilityMasterData.Load, x, "Ability", false);
    }

    // The command table list must have entries before the loop checks each id. The ability list
    // above, by contrast, is iterated through SelfOrEmpty.
    ASSERT_CHECK_IS_TRUE(element.CommandTableIdList.HasAny(), "No CommandTable");

    // CommandTableIdList
    foreach (var x in element.CommandTableIdList)
    {
      ASSERT_CHECK(CommandTableMasterData.Load, x, "CommandTable", false);
    }
  }

  public static AragamiMasterDataBundle Load()
  {
    return ResourceLoader.Load<AragamiMasterDataBundle>(fileName_, ResourceLoader.DataFolder.Aragami);
  }

  /// <summary>
  /// Returns null when the id is rejected by UniqueMasterData or when no row has it. Otherwise it
  /// returns the first row whose id_ equals the argument.
  /// </summary>
  public static AragamiMasterData Load(string id)
  {
    if (!UniqueMasterData.IsValidId(id))
      return null;

    var b = Load();

    var find = b.values_.FirstOrDefault(x => x.id_ == id);
    if (find == null) {
     return null;
    }

    return find;
  }
}
