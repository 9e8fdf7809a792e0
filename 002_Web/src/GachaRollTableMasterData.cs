/*
 * Models one roll table row, which says, for a given gacha and roll kind (single or ten), which
 * step it is in the opening sequence and what it costs. It also holds a bundle that validates
 * these rows and picks the row for the Nth opening. Cost is read through a main/sub pair: spirit
 * balls win over zenny, zenny over lottery cards, and lottery cards become the sub cost when
 * something else is main. The bundle's GetRollTable walks Order for the first pass and then cycles
 * OrderInLoop for every later opening.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class GachaRollTableMasterData
{
	//==============================================================
	// MasterData
	//--------------------------------------------------------------
	[MasterDataField, SerializeField, SQLField] private int id_;
	// → GachaMasterData.id_
	[MasterDataField, SerializeField, SQLField] private int gachaId_;

	[MasterDataField, SerializeField, SQLField] private bool flag10_;
	/// <summary>排出回数</summary>
	[MasterDataField, SerializeField, SQLField] private int dischargeNum_;
	/// <summary>出現する順番</summary>
	[MasterDataField, SerializeField, SQLField, SQLFieldRename("open_sequence")] private int order_;
	/// <summary>ループした時に出現する順番</summary>
	[MasterDataField, SerializeField, SQLField, SQLFieldRename("loop_open_sequence")] private int orderInLoop_;
	[MasterDataField, SerializeField, SQLField] private int needSpiritBallNum_;

	[MasterDataField, SerializeField, SQLField, SQLFieldRename("need_value_spirit_ball")] private bool needPaying_;

	[MasterDataField, SerializeField, SQLField, SQLFieldRename("lottery_card_master_id")] private int lotteryCardMasterId_;
	[MasterDataField, SerializeField, SQLField] private int lotteryCardNum_;
	[MasterDataField, SerializeField, SQLField] private int needZenny_;

	[MasterDataField, SerializeField, SQLField] private int dischargePatternId_;
	[MasterDataField, SerializeField, SQLField] private int lastOneDischargePatternMasterId_;
	[MasterDataField, SerializeField, SQLField] private int bonusDischargeMasterId_;
	// 30経データ仕様を-排出パターン-ボーナスコンプリート-ランダム排出
	// 単一アイテムしか[ランダム排出]で排出できないので、ランダムのみ複数入る場合有
	[MasterDataField, SerializeField, SQLField] private string randomDischargeRewardId_ = string.Empty;

	public int Id { get { return id_; } }
	public int GachaId { get { return gachaId_; } }

	public int DischargeNum { get { return dischargeNum_; } }
	public bool Flag10 { get { return flag10_; } }
	public int Order { get { return order_; } }
	public int OrderInLoop { get { return orderInLoop_; } }
	public int NeedSpiritBall { get { return needSpiritBallNum_; } }
	public bool NeedPaying { get { return needPaying_; } }
	public int LotteryCardMasterId { get { return lotteryCardMasterId_; } }
	public int LotteryCardNum { get { return lotteryCardNum_; } }
	public int NeedZenny { get { return needZenny_; } }
	public int DischargePatternId { get { return dischargePatternId_; } }
	public int LastOneDischargePatternId { get { return lastOneDischargePatternMasterId_; } }
	public int BonusDischargeMasterId { get { return bonusDischargeMasterId_; } }
	public string RandomDischargeRewardId { get { return randomDischargeRewardId_; } }

	/// <summary>
	/// Flag10 true means a ten roll (Multi), false a single roll.
	/// </summary>
	public MenuGacha.Type GachaType { get { return flag10_ ? MenuGacha.Type.Multi : MenuGacha.Type.Single; } }

	public IEnumerable<int> AllValidDischargePatternId
	{
		get
		{
			// Yields up to two ids, main pattern first, skipping whichever IsValidId rejects.
			if (UniqueMasterData.IsValidId(DischargePatternId)) yield return DischargePatternId;
			if (UniqueMasterData.IsValidId(LastOneDischargePatternId)) yield return LastOneDischargePatternId;
		}
	}

	/// <summary>メインのガチャコストの項目タイプ</summary>
	public ItemType GetMainItemType()
	{
		// Priority is spirit ball, then zenny, then lottery card; None only when all three are
		// zero.
		if (NeedSpiritBall != 0)
		{
			return ItemType.SpiritBall;
		}
		else
		if (NeedZenny != 0)
		{
			return ItemType.Zenny;
		}
		else
		if (LotteryCardNum != 0)
		{
			return ItemType.LotteryCard;
		}

		return ItemType.None;
	}

	/// <summary>サブのガチャコストの項目タイプ</summary>
	public ItemType GetSubItemType()
	{
		// Lottery cards are a sub cost only when another currency is main. Example: NeedZenny 100
		// and LotteryCardNum 1 gives main Zenny, sub LotteryCard.
		if (GetMainItemType() == ItemType.LotteryCard
			|| LotteryCardNum == 0) return ItemType.None;

		return ItemType.LotteryCard;
	}

	/// <summary>メインのガチャコストの必要数</summary>
	public int GetMainItemNeedNum()
	{
		if (NeedSpiritBall != 0)
		{
			return NeedSpiritBall;
		}
		else
		if (NeedZenny != 0)
		{
			return NeedZenny;
		}

		// Falls through to LotteryCardNum even when it is zero, matching a main type of None.
		return LotteryCardNum;
	}

	/// <summary>サブのガチャコストの必要数</summary>
	public int GetSubItemNeedNum()
	{
		// Returns LotteryCardNum whenever main is not a lottery card, which is 0 when
		// GetSubItemType gives None.
		if (GetMainItemType() == ItemType.LotteryCard) return 0;

		return LotteryCardNum;
	}

	public bool IsValid
	{
		get
		{
			// Zenny and spirit balls may not both be charged.
			if (NeedZenny > 0 && NeedSpiritBall > 0) return false;
			// A bitwise OR of ints is zero only when all three are zero, so a roll with no cost at
			// all is rejected.
			if ((NeedZenny | NeedSpiritBall | LotteryCardNum) == 0) return false;

			// At most one of the three counts may be negative; example: NeedZenny 100,
			// LotteryCardNum -1 passes.
			return new[] { NeedZenny, NeedSpiritBall, LotteryCardNum }
				.Count(x => x < 0) <= 1;
		}
	}
}


public class GachaRollTableMasterDataBundle : MasterDataListDictionaryBundle<int, GachaRollTableMasterData>
{
	public const string fileName_ = "GachaRollTable";

	/// <summary>
	/// Rows are keyed by GachaId, which is what lets the Table lookups below take a gacha id.
	/// </summary>
	protected override int KeySelector(GachaRollTableMasterData master) { return master.GachaId; }

	protected override void VALID_CHECK_IMPL(int index, GachaRollTableMasterData element)
	{
		// ガチャで消費する通貨種類確認
		ASSERT_CHECK_IS_TRUE(element.IsValid,
			string.Format("Invalid Zenny({0}), NeedSpiritBall({1}) or LotteryCardNum({2})",
			element.NeedZenny, element.NeedSpiritBall, element.LotteryCardNum));

		ASSERT_CHECK(LotteryCardMasterData.Load,
			element.LotteryCardMasterId, "LotteryCard", true);
		ASSERT_CHECK(GachaBonusDischargeMasterData.Load,
			element.BonusDischargeMasterId, "Bonus", true);
		ASSERT_CHECK(RewardTableMasterData.Load,
			element.RandomDischargeRewardId, "RandomReward", true);

		ASSERT_CHECK(GachaDischargePatternMasterData.Load,
			element.LastOneDischargePatternId, "LastOneDischargePatternId", true);
		// DischargePatternId is the only reference here checked with false as the final argument.
		ASSERT_CHECK(GachaDischargePatternMasterData.Load,
			element.DischargePatternId, "GachaDischargePattternId", false);
	}

	public GachaRollTableMasterData GetRollTable(int gachaRollTableId)
	{
		// Linear search by row Id; null when no row matches.
		return values_.FirstOrDefault(x => x.Id == gachaRollTableId);
	}

	public GachaRollTableMasterData GetRollTable(GachaMasterData gacha, bool flag10, int openNum)
	{
		// Openings are counted from 1; zero, negatives or a null gacha give no row.
		if (gacha == null || openNum < 1) { return null; }

		var maxOpenNum = flag10 ? gacha.maxOpenableNumMultiple_ : gacha.maxOpenableNumSingle_;

		// A cap of zero or less means no cap; otherwise openings past it give null.
		if (maxOpenNum < openNum && maxOpenNum > 0) return null;

		var rollList = Table.GetValueOrDefault(gacha.id_).SelfOrEmpty()
			.Where(x => x.Flag10 == flag10);

		if (rollList.IsNullOrEmpty()) return null;

		// GachaRollTable order
		// ---1--- 2 3 4 5 <---LOOP---> 6 7 10 ---1--- ...
		var maxOrder = rollList.MaxOrDefault(x => x.Order);

		// 1回目
		if (openNum <= maxOrder)
		{
			// First pass: the row whose Order equals openNum, or null if that order is missing.
			var rollorder = rollList.FirstOrDefault(x => x.Order == openNum);
			return rollorder;
		}
		else
		{ // ループのターン
			// loopCount is the highest OrderInLoop; with no loop rows it is zero or less and null
			// is returned. Example for the index below: maxOrder 5, loopCount 3; opening 6 gives
			// ((5-5)%3)+1 = 1, opening 8 gives 3, opening 9 wraps back to 1.
			var loopCount = rollList.MaxOrDefault(x => x.OrderInLoop);
			if (loopCount <= 0) return null;

			// 2回目~のルール
			var loopNum = (((openNum - 1) - maxOrder) % loopCount) + 1;

			return rollList.FirstOrDefault(x => x.OrderInLoop == loopNum);
		}
	}

	public IEnumerable<GachaRollTableMasterData> GetRollTablesOf(int gachaMasterId)
	{
		// Empty sequence rather than null for a gacha with no rows.
		return Table.GetValueOrDefault(gachaMasterId) ?? Enumerable.Empty<GachaRollTableMasterData>();
	}

	public static GachaRollTableMasterDataBundle Load()
	{
		// Loads the bundle asset named fileName_ from the GachaRollTable folder.
		return ResourceLoader.Load<GachaRollTableMasterDataBundle>(fileName_, ResourceLoader.DataFolder.GachaRollTable);
	}
}
