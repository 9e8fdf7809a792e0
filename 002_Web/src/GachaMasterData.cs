/*
 * Describes one gacha row: display data, per-kind open limits and a date window, plus banner
 * loading and a validation pass. VALID_CHECK_IMPL cross-checks the row against
 * GachaRollTableMasterDataBundle. At least one roll table must carry this id. The Order and
 * OrderInLoop values of single and ten-roll tables must each run 1, 2, 3 without gaps or repeats.
 * The rolls may name only one lottery card id. Static Load and LoadAll read rows from the Gacha
 * data folder through ResourceLoader.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class GachaMasterData : UniqueMasterData
{
	public override object ID { get { return id_; } }

	//==============================================================
	// MasterData
	//--------------------------------------------------------------
	[MasterDataField, SQLField] public int id_;
	[MasterDataField] public string name_;
	[MasterDataField] public MenuGachaData.Performance stagingId_;
	[MasterDataField] public string bannerImageId_;
	[MasterDataField] public string description_;
	[MasterDataField, SQLField] public int maxOpenableNumSingle_;
	[MasterDataField, SQLField] public int maxOpenableNumMultiple_;
	[MasterDataField, SQLField] public SerializableDateTime beginDate_;
	[MasterDataField, SQLField] public SerializableDateTime endDate_;
	[MasterDataField, SQLField] public bool unfitInviewableFlag_;

	//==============================================================
	// Methods
	//==============================================================
	public Sprite LoadBanner()
	{
		return LoadBanner(bannerImageId_);
	}

	protected override void VALID_CHECK_IMPL()
	{
		// Check BannerImageId
		ASSERT_CHECK(LoadBanner, bannerImageId_, "BannerImageId", true);

		// Check RollTable to Enable This Gacha
		var rolls = GachaRollTableMasterDataBundle.Load()
			.values_.Where(x => x.GachaId == id_).ToList();
		ASSERT_CHECK_IS_TRUE(rolls.Count > 0, string.Empty, "No RollTable");

		// RollTable -> Order チェック
		ORDER_CHECK(rolls.Where(x => x.Flag10));
		// Ten-roll and single rows are checked in separate calls because each kind keeps its own
		// Order sequence; GetRollTable in the roll bundle filters by Flag10 before matching
		// orders.
		ORDER_CHECK(rolls.Where(x => !x.Flag10));

		// 同じGachaIdのLotteryCardNumが存在しない事を確認
		// 存在していたら必要数を足す等する必要を作らない為
		var normalRolls = rolls.Where(x => IsValidId(x.LotteryCardMasterId));
		var lotteryCardMasterId2Roll = normalRolls.Merge2Dictionary(x => x.LotteryCardMasterId, x => x);
		// Entering this branch means the condition below is already false, so the assert always
		// fires and reports the joined lottery card ids.
		if (lotteryCardMasterId2Roll.Count > 1)
		{
			ASSERT_CHECK_IS_TRUE(lotteryCardMasterId2Roll.Count <= 1, "multiple lotteryCard " + lotteryCardMasterId2Roll.Keys.ToJoinedString(","));
		}
	}


	void ORDER_CHECK(IEnumerable<GachaRollTableMasterData> rolls)
	{
		ORDER_CHECK(rolls, r => r.Order, "rollTable Order not exist");
		ORDER_CHECK(rolls, r => r.OrderInLoop, "rollTable Loop Order not exist");
	}
	void ORDER_CHECK(IEnumerable<GachaRollTableMasterData> orderAndRollTable,
		System.Func<GachaRollTableMasterData, int> orderFunc, string errorMessage)
	{
		// Orders must run 1, 2, 3 with no gap. Example: orders 1, 2, 4 fail at 4 with range (3 ~
		// 3), and orders 1, 1 trip both the duplication and the sequence assert. Zero and negative
		// orders are skipped by the filter.
		var beforeOrder = 1;
		GachaRollTableMasterData before = null;
		var sorted = orderAndRollTable.Where(x => orderFunc(x) > 0).OrderBy(x => orderFunc(x));
		foreach (var rollTable in sorted)
		{
			var order = orderFunc(rollTable);

			// 重複している場合はエラーを発生させる
			if (before != null)
			{
				ASSERT_CHECK_IS_TRUE(
					order != orderFunc(before),
					string.Format("{0} and {1}", before.Id, rollTable.Id), "duplication order");
			}

			ASSERT_CHECK_IS_TRUE(order == beforeOrder, string.Format("({0} ~ {1})", beforeOrder, order - 1), errorMessage);
			beforeOrder = order + 1;
			before = rollTable;
		} // foreach (var rollTable in sorted)
	}

	// The load data


	public static Sprite LoadBanner(string bannerName)
	{
		return ResourceLoader.Load<Sprite>(bannerName, ResourceLoader.DataFolder.BannerImage);
	}

	public static GachaMasterData Load(int id)
	{
		return ResourceLoader.Load<GachaMasterData>(id, ResourceLoader.DataFolder.Gacha);
	}

	public static GachaMasterData[] LoadAll()
	{
		return ResourceLoader.LoadAll<GachaMasterData>(ResourceLoader.DataFolder.Gacha);
	}
}
