using System;
using UnityEngine;

/// <summary>
/// イベントマスターデータ.
/// </summary>
public class EventMasterData : UniqueMasterData
{
	/// <summary>
	/// ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>
	/// イベント名.
	/// </summary>
	[MasterDataField]
	public string name_;

	/// <summary>
	/// 優先度.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int priority_;

	/// <summary>
	/// 開始日時.
	/// </summary>
	[MasterDataField]
	[SerializeField]
	[SQLField]
	public SerializableDateTime startDate_;

	/// <summary>
	/// 終了日時.
	/// </summary>
	[MasterDataField]
	[SerializeField]
	[SQLField]
	public SerializableDateTime endDate_;

	/// <summary>
	/// バナーの画像.
	/// </summary>
	[MasterDataField]
	public string bannerImageName_;

	/// <summary>
	/// 説明文.
	/// </summary>
	[MasterDataField]
	public string description_;

	/// <summary>
	/// イベントポイントの名前.
	/// </summary>
	[MasterDataField]
	public string eventPointName_;

	/// <summary>
	/// イベントポイントのアイコン.
	/// </summary>
	[MasterDataField]
	public string eventPointIconName_;


	/// <summary>
	/// ユニークID.
	/// </summary>
	/// <value>The I.</value>
	public override object ID { get { return id_; } }

	/// <summary>
	/// 開始時刻.
	/// </summary>
	public DateTime StartDate { get { return startDate_.DateTime; } }

	/// <summary>
	/// 終了時刻.
	/// </summary>
	public DateTime EndDate { get { return endDate_.DateTime; } }

	/// <summary>
	/// マスターデータの取得.
	/// </summary>
	/// <param name="id">ID.</param>
	public static EventMasterData Load(int id)
	{
		if (!IsValidId(id))
		{
			return null;
		}
		// Each event is loaded as its own resource, addressed by its ID.
		return ResourceLoader.Load<EventMasterData>(id, ResourceLoader.DataFolder.Event);
	}

	/// <summary>
	/// 全マスターデータの取得.
	/// </summary>
	public static EventMasterData[] LoadAll()
	{
		// All event resources are loaded from the Event folder.
		return ResourceLoader.LoadAll<EventMasterData>(ResourceLoader.DataFolder.Event);
	}

	/// <summary>
	/// バリデートチェック.
	/// </summary>
	protected override void VALID_CHECK_IMPL()
	{
		// The banner must load as a Sprite from the BannerImage folder, and an empty name fails
		// because emptyIsValid is false.
		ASSERT_CHECK<Sprite>((string id) => ResourceLoader.Load<Sprite>(id, ResourceLoader.DataFolder.BannerImage),
			bannerImageName_, "Banner", false);
	}
}
