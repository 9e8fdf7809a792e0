/*
 * Converts between experience totals and levels, using each row's sum_ as the total needed for its
 * level_.
 */
using System.Linq;
using UnityEngine;

public class ExpTableMasterDataBundle : MasterDataBundle<ExpTableMasterData>
{
	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	public static ExpTableMasterDataBundle Load()
	{
		return ResourceLoader.Load<ExpTableMasterDataBundle>(0, ResourceLoader.DataFolder.ExpTable);
	}

	/// <summary>
	/// 経験値からレベルを返す関数.
	/// </summary>
	public int ExpToLv(int exp)
	{
		// Keeps the last level whose sum_ is <= exp, so rows must be ordered by sum_; sums 0, 100,
		// 250 for levels 1, 2, 3 give 2 for exp 180.
		var lv = 1;
		foreach (var d in values_)
		{
			if (exp < d.sum_)
			{
				break;
			}
			lv = d.level_;
		}
		return lv;
	}

	/// <summary>
	/// レベルから経験値を返す関数.
	/// </summary>
	public int LvToExp(int lv)
	{
		var element = values_.FirstOrDefault(d => d.level_ == lv);
		if (element != null)
		{
			return element.sum_;
		}
		return 0;
	}

	protected override void VALID_CHECK_IMPL(int index, ExpTableMasterData element)
	{
	}
}
