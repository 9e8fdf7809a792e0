/*
 * Records battle bests for the server. Its setters keep only the largest value, so assigning a
 * smaller one has no effect. Initialize must run first to size the per-ally table.
 */
using UnityEngine;

/// <summary>
/// サーバーに送信するクエストたちの記録データ
/// </summary>
[System.Serializable]
public class BattleRecordData
{
    /// <summary>
    /// 一撃の最大ダメージ
    /// </summary>
    [SerializeField]
    int maxDamageStrike_;

    /// <summary>
    /// 大御霊番号での一撃の最大ダメージ
    /// </summary>
    [SerializeField]
    int[] maxDamageStrikeYaorozuTbl_;

    /// <summary>
    /// ターン毎の最大ダメージ
    /// </summary>
    [SerializeField]
    int oneTurnMaxDamage_;

    /// <summary>
    /// 最大のコンボ数(括弧が消えるときにも必要)
    /// </summary>
    [SerializeField]
    int maxComboNum_;


    /// <summary>
    /// 一撃の最大ダメージ
    /// </summary>
    public int MaxDamageStrike
    {
        get { return maxDamageStrike_; }
        // Keeps the larger of the new and stored values. For example, a stored 500 stays 500 when
        // 300 is assigned.
        set { maxDamageStrike_ = Mathf.Max(value, maxDamageStrike_); }
    }
    /// <summary>
    /// 大御霊番号での一撃の最大ダメージ
    /// </summary>
    public int[] MaxDamageStrikeYaorozuTbl
    {
        get { return maxDamageStrikeYaorozuTbl_; }
        set { maxDamageStrikeYaorozuTbl_ = value; }
    }
    /// <summary>
    /// ターン毎の最大ダメージ
    /// </summary>
    public int OneTurnMaxDamage
    {
        get { return oneTurnMaxDamage_; }
        set { oneTurnMaxDamage_ = Mathf.Max(value, oneTurnMaxDamage_); }
    }
    /// <summary>
    /// 最大のコンボ数(括弧が消えるときにも必要)
    /// </summary>
    public int MaxComboNum
    {
        get { return maxComboNum_; }
        set { maxComboNum_ = Mathf.Max(value, maxComboNum_); }
    }

    /// <summary>
    /// turnごとのダメージ
    /// </summary>
    int CurrentTurnDamage { get; set; }

    /// <summary>
    /// データの初期化
    /// </summary>
    public void Initialize(int allyNum)
    {
        // The per-ally table is rebuilt here, but the best values and the combo maximum are not
        // reset.
        MaxDamageStrikeYaorozuTbl = new int[allyNum];
        CurrentTurnDamage = 0;
    }

    /// <summary>ダメージを与える
    /// </summary>
    public void SetDamageStrike(int order, int damageStrike)
    {
        MaxDamageStrike = damageStrike;
        // The order must be in 0..allyNum-1, the range of the table built by Initialize.
        MaxDamageStrikeYaorozuTbl[order] = Mathf.Max(maxDamageStrikeYaorozuTbl_[order], damageStrike);

        CurrentTurnDamage += damageStrike;
    }

    public void UpdateTurn(int combo)
    {
        // Commits the turn's total, for example 120 + 80 = 200, against the best turn so far. It
        // then clears the total for the next turn.
        OneTurnMaxDamage = CurrentTurnDamage;
        CurrentTurnDamage = 0;

        MaxComboNum = combo;
    }
}
