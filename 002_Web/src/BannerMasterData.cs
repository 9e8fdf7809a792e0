using System;
using UnityEngine;
using UniRx;


/// <summary>
/// バナーのマスターデータ
/// </summary>
[Serializable]
public class BannerMasterData
{
	/// <summary>
	/// ID
	/// </summary>
	[MasterDataField(ID = true)]
	public string id_;

	/// <summary>
	/// 表示開始日
	/// </summary>
	[MasterDataField]
	public SerializableDateTime beginDate_;

	/// <summary>
	/// 表示終了日
	/// </summary>
	[MasterDataField]
	public SerializableDateTime endDate_;

	/// <summary>
	/// バナー画像
	/// </summary>
	[MasterDataField]
	public Sprite sprite_;

	/// <summary>
	/// ジャンプタイプ
	/// </summary>
	[MasterDataField]
	public BannerJump jumpType_;

	/// <summary>
	/// ジャンプ先(※ジャンプタイプに応じた設定が必要)
	/// </summary>
	[MasterDataField]
	public string jumpValue_;

	/// <summary>
	/// バナー表示優先度（大きい方が優先）
	/// </summary>
	[MasterDataField]
	public int priority_ = -1;

	/// <summary>
	/// Always returns null.
	/// </summary>
	public System.IObservable<BannerMasterData> Get(
		int version)
	{
		return null;
	}
}
