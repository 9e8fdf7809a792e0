using UnityEngine;


/// <summary>
/// 移動時のモーションデータ
/// </summary>
public class MoveMotionMasterData
	: UniqueMasterData
{
	/// <summary>
	/// ID
	/// </summary>
	[MasterDataField]
	public string id_;

	/// <summary>
	/// モーションに使用するアニメーションクリップ
	/// </summary>
	[MasterDataField]
	[MasterDataConvertField(
		typeof(MoveMotionMasterData), "GetClipId",
		typeof(MoveMotionMasterData), "GetClip")]
	public AnimationClip animationClip_;

	/// <summary>
	/// 移動にかかる移動時間
	/// </summary>
	[MasterDataField]
	public float moveTime_;

	/// <summary>
	/// One asset per string id.
	/// </summary>
	public override object ID
	{
	    get { return id_; }
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="id">IdString.</param>
	public static MoveMotionMasterData Load(string id)
	{
		// Returns null for an invalid id without touching resources.
		if(!IsValidId(id))
		{
			return null;
		}

		// Both the folder and the asset take the id as their name, e.g. "walk" gives "walk/walk".
		return ResourceLoader.Load<MoveMotionMasterData>("{0}/{0}".Formats(id),
			ResourceLoader.DataFolder.MoveMotion);
	}

	protected override void VALID_CHECK_IMPL()
	{
		ASSERT_CHECK_IS_NOT_NULL(animationClip_, "No animationClip_");
	}
}
