using System;
using UnityEngine;


/// <summary>
/// setID_ selects the rows in the item-set table whose setId_ is equal to it.
/// </summary>
[Serializable]
public class PurchasingMasterData
{
	/// <summary> ID </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary> 購入アイテムの名前 </summary>
	[MasterDataField]
	public string name_;

	/// <summary> アプリ内課金の商品ID </summary>
	[MasterDataField]
	[SQLField]
	public string productId_;

	/// <summary> 購入価格 </summary>
	[MasterDataField]
	[SQLField]
	public int productPrice_;

	/// <summary> 現実の価値で精霊玉 </summary>
	[MasterDataField]
	[SQLField]
	public int valueSpiritBallNum_;

	/// <summary> 配布用精霊玉 </summary>
	[MasterDataField]
	[SQLField]
	public int freeSpiritBallNum_;

	/// <summary> 購入アイテムのセットID </summary>
	[MasterDataField]
	[SQLField]
	public int setID_;

	/// <summary> バナー </summary>
	[MasterDataField]
	public string bannerName_;

	/// <summary> 制限数/1アカウント </summary>
	[MasterDataField]
	[SQLField]
	public int limit_;

	/// <summary> 開始日時 </summary>
	[MasterDataField]
	[SQLField]
	public SerializableDateTime beginDate_;

	/// <summary> 終了日時 </summary>
	[MasterDataField]
	[SQLField]
	public SerializableDateTime endDate_;
}
