/*
 * An asset describing a motion set: an idle clip and five move motions, for straight moves, short
 * jumps, long jumps, warps and single steps. Each motion field has a MasterDataConvertField
 * attribute naming MoveMotionMasterData methods for the conversion. Assets are loaded by integer
 * ID from the MotionPattern folder. Validation requires every motion to be set.
 */
using UnityEngine;


/// <summary>
/// モーションパターン
/// </summary>
public class MotionPatternMasterData
	: UniqueMasterData
{
	/// <summary>
	/// ID
	/// </summary>
	[MasterDataField]
	public int id_;

	/// <summary>
	/// 待機
	/// </summary>
	[MasterDataField]
	[MasterDataConvertField(
		typeof(MoveMotionMasterData), "GetClipId",
		typeof(MoveMotionMasterData), "GetClip")]
	public AnimationClip idleMotion_;

	/// <summary>
	/// 移動 - 直線移動
	/// </summary>
	[MasterDataField]
	[MasterDataConvertField(
		typeof(MoveMotionMasterData), "GetId",
		typeof(MoveMotionMasterData), "GetValue")]
	public MoveMotionMasterData moveDirectMotion_;

	/// <summary>
	/// 移動 - 短距離ジャンプ
	/// </summary>
	[MasterDataField]
	[MasterDataConvertField(
		typeof(MoveMotionMasterData), "GetId",
		typeof(MoveMotionMasterData), "GetValue")]
	public MoveMotionMasterData moveShortJumpMotion_;

	/// <summary>
	/// 移動 - 長距離ジャンプ
	/// </summary>
	[MasterDataField]
	[MasterDataConvertField(
		typeof(MoveMotionMasterData), "GetId",
		typeof(MoveMotionMasterData), "GetValue")]
	public MoveMotionMasterData moveLongJumpMotion_;

	/// <summary>
	/// 移動 - ワープ
	/// </summary>
	[MasterDataField]
	[MasterDataConvertField(
		typeof(MoveMotionMasterData), "GetId",
		typeof(MoveMotionMasterData), "GetValue")]
	public MoveMotionMasterData moveWarpMotion_;

	/// <summary>
	/// 移動 - １歩
	/// </summary>
	[MasterDataField]
	[MasterDataConvertField(
		typeof(MoveMotionMasterData), "GetId",
		typeof(MoveMotionMasterData), "GetValue")]
	public MoveMotionMasterData moveOneStepMotion_;

	public override object ID
	{
	    // The integer id_ is returned boxed as this asset's ID.
	    get { return id_; }
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="id">Identifier.</param>
	public static MotionPatternMasterData Load(int id)
	{
		// Loads the asset stored under this integer ID in the MotionPattern data folder, so the ID
		// passed here must match id_ for ID to agree.
		return ResourceLoader.Load<MotionPatternMasterData>(id,
			ResourceLoader.DataFolder.MotionPattern);
	}

	protected override void VALID_CHECK_IMPL()
	{
		// All six motion references must be set, and each missing one is reported with its own
		// message, e.g. "No idleMotion_" for a missing idle clip.
		ASSERT_CHECK_IS_NOT_NULL(idleMotion_, "No idleMotion_");
		ASSERT_CHECK_IS_NOT_NULL(moveDirectMotion_, "No moveDirectMotion_");
		ASSERT_CHECK_IS_NOT_NULL(moveShortJumpMotion_, "No moveShortJumpMotion_");
		ASSERT_CHECK_IS_NOT_NULL(moveLongJumpMotion_, "No moveLongJumpMotion_");
		ASSERT_CHECK_IS_NOT_NULL(moveWarpMotion_, "No moveWarpMotion_");
		ASSERT_CHECK_IS_NOT_NULL(moveOneStepMotion_, "No moveOneStepMotion_");
	}
}
