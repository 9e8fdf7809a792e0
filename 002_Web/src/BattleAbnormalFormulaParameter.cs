/*
 * ScriptableObject asset holding the coefficient used in the poison formula, loaded by Load from
 * the BattleParameter data folder.
 */
using UnityEngine;

/// <summary>異常パラメータを計算するためのパラメータテーブル</summary>
public class BattleAbnormalFormulaParameter : ScriptableObject
{
	[SerializeField] private float poinsonCoef_; // 毒計算式に使われる補正値

	public float PoisonCoef {
		get { return poinsonCoef_; }
	}

	public static BattleAbnormalFormulaParameter Load()
	{
		return ResourceLoader.Load<BattleAbnormalFormulaParameter>("BattleAbnormalFormulaParameter", ResourceLoader.DataFolder.BattleParameter);
	}
}
