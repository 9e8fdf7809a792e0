/*
 * Extends the shared command row with four extra fields for this command table: two wait flags, a
 * target type option and an action order. The two flags start false and the two ints start at -1
 * on a new row. Lookup by id goes through AragamiCommandMasterDataBundle.
 */
using System;
using UnityEngine;


[Serializable]
public class AragamiCommandMasterData : CommandMasterData
{
	[SerializeField] [MasterDataField] private bool isWaitToPreAction_ = false;		//!< アクション前に走る溜め動作を待機するか.
	[SerializeField] [MasterDataField] private bool isWaitToNextAction_ = false;		//!< 演出、移動終了を確実に待機するか.
	[SerializeField] [MasterDataField] private int targetTypeOption_ = -1;                     //!< 対象タイプ 味方でのみ使用.
	[SerializeField] [MasterDataField] private int actionOrder_ = -1;                           //!< 行動順番.

    public AragamiCommandMasterData()
    {
	}

	public int TargetTypeOption { get { return targetTypeOption_; } }
    public int ActionOrder { get { return actionOrder_; } }
    public bool IsWaitToPreAction { get { return isWaitToPreAction_; } }
    public bool IsWaitToNextAction { get { return isWaitToNextAction_; } }

    /// <summary>
    /// Also used as a loader delegate by validation in other bundles: the counter, command-table
    /// and shared command checks all pass it to ASSERT_CHECK.
    /// </summary>
    public static AragamiCommandMasterData LoadAragami(string id)
    {
        return AragamiCommandMasterDataBundle.Load(id);
    }
}
