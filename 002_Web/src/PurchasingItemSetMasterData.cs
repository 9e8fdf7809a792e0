using System;
using UnityEngine;


/// <summary>
/// Rows with the same setId_ together form one purchasable set.
/// </summary>
[Serializable]
public class PurchasingItemSetMasterData
{
	/// <summary> ID </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary> セットID </summary>
	[MasterDataField]
	[SQLField]
	public int setId_;

	/// <summary> アイテムタイプ </summary>
	[MasterDataField]
	[SQLField]
	public ItemType itemType_;

	/// <summary> アイテムID </summary>
	[MasterDataField]
	[SQLField]
	public int itemId_;

	/// <summary> アイテム数 </summary>
	[MasterDataField]
	[SQLField]
	public int itemNum_;
}
