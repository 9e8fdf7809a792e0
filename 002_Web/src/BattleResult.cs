/*
 * Wraps one battle's finish data together with the server's quest reward response. When a response
 * is present, the constructor reorders its Yaorozu list and turns it into drop items.
 * WebErrorResult builds a result with no reward and HasWebError set, which
 * BattleResultEx.IsNullOrError then reports.
 */
using System.Linq;
using Web;

public class BattleResult
{
	private BattleFinishedData finishedData_;
	public BattleInfo.GameState GameResult { get { return finishedData_.GameResult; } }

	/// <summary>
	/// サーバーからのレスポンスがエラーだった場合に立つフラグ
	/// </summary>
	public bool HasWebError { get; private set; }

	public System.Collections.Generic.List<BattleYaorozuData> AllyDatas { get { return finishedData_.AllyDatas; } }

	public YaorozuData[] GetPartyYaorozuDataWithoutFriend()
	{
		// Takes at most the first three allies' data; with only two allies the array has two
		// entries.
		return AllyDatas.Take( 3 ).Select( c => c.YaorozuData ).ToArray();
	}

	/// <summary>
	/// 報酬
	/// </summary>
	public Web.ResponseQuestActionBattle BattleReward { get; set; }
	public System.Collections.Generic.List<DropItemData> DropReward { get; private set; }

	/// <summary>
	/// 報酬の銭数
	/// </summary>
	public int Zenny { get { return BattleReward != null ? BattleReward.rewards.got_zenny : 0; } }
	public System.Collections.Generic.Dictionary<int, BattleInfo.GameState>
		LastPlayerStates
	{
		get; set;
	}

	public BattleResult( BattleFinishedData finishedData, ResponseQuestActionBattle questReward )
	{
		finishedData_ = finishedData;

		BattleReward = questReward;
		// Starts as an empty list, so DropReward is never null even when there is no reward.
		DropReward = new System.Collections.Generic.List<DropItemData>();

		if( BattleReward != null )
		{
			BattleReward.rewards.ReplaceOrderYaorozuList();
			DropReward = BattleReward.rewards.ToDropItemList( false );
		}
	}

	public static BattleResult WebErrorResult( BattleFinishedData finishedData )
	{
		return new BattleResult( finishedData, null )
		{
			HasWebError = true,
		};
	}
}
