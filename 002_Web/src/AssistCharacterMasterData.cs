/*
 * Describes an assist character with a numeric id, rarity, action ids and description, plus the
 * bundle read from the "AssistCharacter" resource. Lookups by id go through the bundle and scan it
 * in order. Icons are loaded separately as sprites keyed by the same numeric id.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class AssistCharacterMasterData
{
  [SerializeField, MasterDataField, SQLField]
  private int id_;

  public int Id {
    get { return id_; }
  }

  [SerializeField, MasterDataField]
  private string name_;

  public string Name {
    get { return name_; }
  }

  [SerializeField, MasterDataField, SQLField]
  private RarityValue.Type rarity_;

  public RarityValue.Type Rarity {
    get { return rarity_; }
  }

  [SerializeField, MasterDataField(IsValueArray = true)]
  private string[] actionIds_;

  public string[] ActionIds {
    get { return actionIds_; }
  }

  [SerializeField, MasterDataField]
  private string description_;

  public string Description {
    get { return description_; }
  }


  public static AssistCharacterMasterData Load(int id)
  {
    return AssistCharacterMasterDataBundle.Load(id);
  }

  public static Sprite LoadIcon(int id)
  {
    return AssistCharacterMasterDataBundle.LoadIcon(id);
  }
}

public class AssistCharacterMasterDataBundle : MasterDataBundle<AssistCharacterMasterData>
{
  public const string fileName_ = "AssistCharacter";

  /// <summary>
  /// Every listed action id must resolve through AssistActionMasterData.Load, and no other field is
  /// checked.
  /// </summary>
  protected override void VALID_CHECK_IMPL(int index, AssistCharacterMasterData element)
  {
    // actionIds_
    foreach (var x in element.ActionIds) {
      ASSERT_CHECK(AssistActionMasterData.Load, x, "Assist", false);
    }
  }

  /// <summary>
  /// Returns null for an id that UniqueMasterData rejects or that no row has. Otherwise it returns
  /// the first row whose Id matches.
  /// </summary>
  public static AssistCharacterMasterData Load(int id)
  {
    if (!UniqueMasterData.IsValidId(id))
      return null;

    var b = Load();

    var find = b.values_.FirstOrDefault(x => x.Id == id);
    if (find == null) {
      return null;
    }

    return find;
  }

  public static AssistCharacterMasterDataBundle Load()
  {
    return ResourceLoader.Load<AssistCharacterMasterDataBundle>(fileName_, ResourceLoader.DataFolder.AssistCharacter);
  }

  /// <summary>
  /// The icon does not come from the bundle. It is a Sprite loaded directly from the ChaIcon folder
  /// using the numeric id.
  /// </summary>
  public static Sprite LoadIcon(int id)
  {
    return ResourceLoader.Load<Sprite>(id, ResourceLoader.DataFolder.ChaIcon);
  }
}
