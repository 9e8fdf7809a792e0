/*
 * Stores gacha discharge patterns, each naming up to five discharge group IDs, and looks them up
 * by Id with a linear search. Validation checks that each slot holding a valid ID is matched by at
 * least one GachaDischargeMasterData row with that gachaDischargeId_, loading that bundle on each
 * check.
 */
using System.Linq;

/// <summary>
/// ガチャ放出マスターデータ.
/// </summary>
public class GachaDischargePatternMasterDataBundle : MasterDataBundle<GachaDischargePatternMasterData>
{
	/// <summary>
	/// Resources上のファイル名.
	/// </summary>
	public const string fileName_ = "GachaDischargePattern";

	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	/// <remarks>
	/// Resources/MasterData配下から、該当のバンドルを読み込みます.
	/// </remarks>
	public static GachaDischargePatternMasterDataBundle Load()
	{
		return ResourceLoader.Load<GachaDischargePatternMasterDataBundle>(fileName_, ResourceLoader.DataFolder.GachaDischarge);
	}

	/// <summary>
	/// マスターデータ取得.
	/// </summary>
	public static GachaDischargePatternMasterData Load(int patternId)
	{
		// Invalid ids and a failed bundle load both give null; otherwise the first row with a
		// matching Id wins.
		if (!UniqueMasterData.IsValidId(patternId))
		{
			return null;
		}

		var bundle = Load();
		if (bundle == null)
		{
			return null;
		}

		return bundle.values_.FirstOrDefault(x => x.Id == patternId);
	}
	
	/// <summary>
	/// マスターデータ取得.
	/// </summary>
	public GachaDischargePatternMasterData GetPattern(int patternId)
	{
		// Same search as the static Load but on this instance, without the id validity check.
		return values_.FirstOrDefault(x => x.Id == patternId);
	}

	protected override void VALID_CHECK_IMPL(int index, GachaDischargePatternMasterData element)
	{
		DISCHARGE_MASTER_EXIST_CHECK(element.DischargeMasterId1, "DischargeId1");
		DISCHARGE_MASTER_EXIST_CHECK(element.DischargeMasterId2, "DischargeId2");
		DISCHARGE_MASTER_EXIST_CHECK(element.DischargeMasterId3, "DischargeId3");
		DISCHARGE_MASTER_EXIST_CHECK(element.DischargeMasterId4, "DischargeId4");
		DISCHARGE_MASTER_EXIST_CHECK(element.DischargeMasterId5, "DischargeId5");
	}

	/// <summary>
	/// 指定したガチャ放出IDが存在するか確認.
	/// </summary>
	/// <param name="dischargeId">ガチャ放出ID.</param>
	/// <param name="label">表示用ラベル.</param>
	void DISCHARGE_MASTER_EXIST_CHECK(int dischargeId, string label)
	{
		// Slots whose ID UniqueMasterData rejects are skipped, so such slots raise no error.
		if (!UniqueMasterData.IsValidId(dischargeId))
		{
			return;
		}

		var dischargeMasterBundle = GachaDischargeMasterDataBundle.Load();
		var isExist = dischargeMasterBundle.values_.Any(
			x => x.gachaDischargeId_ == dischargeId
		);
		ASSERT_CHECK_IS_TRUE(isExist, dischargeId, label);
	}
}
