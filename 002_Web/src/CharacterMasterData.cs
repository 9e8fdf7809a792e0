/*
 * Holds a character's identity fields and the id rule that marks a character as aragami-only.
 */
using System;

public class CharacterMasterData : MasterData
{
	[MasterDataFieldAttribute]
	public int id_;

	[MasterDataFieldAttribute]
	public string name_;

	[MasterDataFieldAttribute]
	public string nickName_;

	[MasterDataFieldAttribute]
	public Tribe tribe_;

	[MasterDataFieldAttribute]
	public Element element_;

	[MasterDataFieldAttribute]
	public RarityValue.Type rarity_;

	[MasterDataFieldAttribute]
	public BasicCommandType actionType_;

	public static CharacterMasterData GetValue(int id)
	{
		return null;
	}

  public bool IsAragamiOnly {
    get {
      return IsAragamiOnlyId(id_);
    }
  }

  /// <summary>
  /// The range is half-open. For example, 70000 and 79999 are aragami-only, but 69999 and 80000 are
  /// not.
  /// </summary>
  public static bool IsAragamiOnlyId(int id)
  {
    return 70000 <= id && id < 80000;
  }

  public static int GetID(CharacterMasterData value)
  {
    return value.id_;
  }

  public static bool IsValidId(int id)
  {
    return UniqueMasterData.IsValidId(id);
  }
}
