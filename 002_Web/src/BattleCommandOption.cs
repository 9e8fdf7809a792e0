/*
 * Holds the correction factors passed with a command into amount calculations. They cannot change
 * after construction, so the single default_ instance, with 1 for all three, is shared by every
 * caller.
 */
using UnityEngine;

// ---------------------------------------------
/// <summary>
/// Battle command option.
/// </summary>
/// <remarks>
/// <para>
/// バトルコマンド実行時の修正データ
/// </para>
/// </remarks>
// ---------------------------------------------
public class BattleCommandOption
{
    public readonly float   comboCorrection_;
    public readonly float   areaCorrection_;
    public readonly float   firstActionCorrection_;

    public static readonly BattleCommandOption  default_ = new BattleCommandOption(1, 1, 1);

    // -------------------------------------------
    public BattleCommandOption(float areaCorrection, float comboCorrection = 1, float firstActionCorrection = 1)
    {
        this.areaCorrection_        = areaCorrection;
        this.comboCorrection_       = comboCorrection;
        this.firstActionCorrection_ = firstActionCorrection;
    }
}
