/*
 * A present item asset with a name, icon name, description and the likability gains for normal,
 * success and big success results. Items are stored one per ID in the PresentItem folder and
 * loaded one at a time or all at once. Validation checks that the icon name loads a sprite.
 */
using System;
using UnityEngine;


/// <summary>
/// プレゼントアイテムマスターデータ
/// </summary>
[Serializable]
public class PresentItemMasterData
	: UniqueMasterData
{
	/// <summary>
	/// ID
	/// </summary>
	[MasterDataField(ID = true)]
	[SQLField]
	public int id_;

	/// <summary>
	/// プレゼントの名前
	/// </summary>
	[MasterDataField]
	public string name_;

	/// <summary>
	/// プレゼント画像ファイルパス
	/// </summary>
	[MasterDataField]
	public string iconName_;

	/// <summary>
	/// プレゼントの説明
	/// </summary>
	[MasterDataField]
	public string description_;

	/// <summary>
	/// Big_Success_Point
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("big_success_likability_up")]
	public int bigSuccessValue_;

	/// <summary>
	/// Success_Point
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("success_likability_up")]
	public int successValue_;

	/// <summary>
	/// Normal_Point
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("common_likability_up")]
	public int normalValue_;

	public override object ID
	{
	    // The integer id_ is this item's ID, which is also what Load takes.
	    get { return id_; }
	}

	public static PresentItemMasterData Load(int id)
	{
		return ResourceLoader.Load<PresentItemMasterData>(id,
			ResourceLoader.DataFolder.PresentItem);
	}

	public static PresentItemMasterData[] LoadAll()
	{
		return ResourceLoader.LoadAll<PresentItemMasterData>(
			ResourceLoader.DataFolder.PresentItem);
	}

	protected override void VALID_CHECK_IMPL()
	{
		// iconName_ must resolve through ItemIconUtility.LoadPresentItemSprite.
		ASSERT_CHECK(ItemIconUtility.LoadPresentItemSprite, iconName_,
			"IconName", false);
	}
}
