/*
 * On first enable, builds a debug table with a label for the current wave's enemy group id, a
 * drop-count dropdown and two toggles. The label updates whenever the ruler's current wave data
 * changes. The static hooks carry Conditional("TL_DEBUG"), so calls to them are compiled out
 * without that symbol.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;

#pragma warning disable 162

/// <summary>
/// デバッグ機能。
/// 戦闘状況を強制変更等
/// </summary>
public class BattleDebugOption : SingletonBehaviour<BattleDebugOption>
{
	public enum Option
	{
		EnemyItemDrop = 0,
		EnemyLikabilityUp,
		AdditionalLikabilityUp,
		DestroyEnemy,
		ShowEnemyGroupNo,
	}

	class Table : DebugScrollViewBase<Option>
	{
	}

	Table table_;

	void Create()
	{
		table_ = Table.Create<Table>(transform);

		var groupId = table_.ADD_LABEL(Option.ShowEnemyGroupNo, string.Empty);
		// Enumerable.Range(-1, 4) gives the choices -1, 0, 1 and 2.
		table_.ADD_DROPDOWN(Option.EnemyItemDrop, "強制敵ドロップ数", null, null, Enumerable.Range(-1, 4).ToArray(), 0);
		table_.ADD_TOGGLE(Option.EnemyLikabilityUp, "強制ご縁上昇", false);
		table_.ADD_TOGGLE(Option.DestroyEnemy, "敵の全滅", false);

		this.UpdateAsObservable()
			.Where(x => Battle.Available && Battle.GetRuler().Available)
			.Select(x => Battle.GetRuler().GetCurrentWaveDataOrDefault())
			.DistinctUntilChanged()
			.Subscribe(wave => {
				if (wave != null) groupId.Label = "EnemyGroupId={0}".Formats(wave.MasterData.groupId_);
			});
	}

	void OnEnable()
	{
		// The table is built only once, and later enables reuse it.
		if (table_ == null)
		{
			Create();
		}
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void VALUE<T>(Option key, ref T ret)
	{
		// Returns early when no singleton instance exists or its table has not been built yet.
		if (SingletonBehaviour<BattleDebugOption>.IsValid == false)
		{
			return;
		}

		if (SingletonBehaviour<BattleDebugOption>.Instance.table_ == null)
		{
			return;
		}

		try
		{
		}
		catch
		{
		}
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void SET_DEBUG_DROP(AragamiMasterData aragami, ref int dropNum)
	{
		int dropNum_ = -1;
		if (0 <= dropNum_ && UniqueMasterData.IsValidId(aragami.dropItemRewardId_))
		{
			dropNum = dropNum_;
		}
	}
}
