/*
 * Loads every enhance-table row for a character's table id, wraps each row as an EnhanceData, and
 * tracks one selected rank whose row drives the exposed stat values. The constructor fetches the
 * rows through EnhanceTableMasterData.Load, builds the array in the same order, then selects rank
 * 0. SetRank picks the row at an index, and SetStatus turns its raw master values into the
 * multipliers and additions returned by MagHp, MagStrength, AddSp, AddHitNum and AddLimitLv. The
 * stat fields change only through SetRank, so they reflect the most recently selected row.
 */
using UnityEngine;

/// <summary>
/// 強化テーブルのデータ情報
/// </summary>
public class EnhanceTableData
{
    /// <summary>
    /// ステータスやテーブル情報とスキル,アビリティー情報をまとめたデータ
    /// </summary>
    private EnhanceData[] tableData_;

    /// <summary>
    /// 現在のデータ情報
    /// </summary>
    private EnhanceData currentData_;

    /// <summary>
    /// 現在使ってるRank
    /// </summary>
    private int rank_;

    /// <summary>
    /// Enhance table id copied from the character master data; the rows are looked up by it.
    /// </summary>
    private string tableId_;

    /// <summary>
    /// ステータス情報
    /// </summary>
    private float magHp_;
    private float magStrength_;
    private int addSp_;
    private int addHitNum_;
    private int addLimitLv_;

    public EnhanceTableData(YaorozuMasterData yaorozuMasterData)
    {
        tableId_ = yaorozuMasterData.enhanceTableId_;
        // TableId reads tableId_, so tableId_ has to be assigned before this lookup.
        EnhanceTableMasterData[] masterDataArray = EnhanceTableMasterData.Load(TableId);

        // The array index equals the rank: element i wraps row i of the loaded data.
        tableData_ = new EnhanceData[masterDataArray.Length];
        for (int i = 0; i < tableData_.Length; i++)
        {
            tableData_[i] = new EnhanceData(masterDataArray[i], yaorozuMasterData);
        }

        // Selecting rank 0 here sets CurrentData and the stats from the first row; when no rows
        // were loaded, CurrentData stays null and the stats stay 0.
        SetRank(0);
    }

    /// <summary>
    /// 現在の状態データ
    /// </summary>
    public EnhanceData CurrentData
    {
        get
        {
            return currentData_;
        }
    }

    /// <summary>
    /// テーブルの状態データ
    /// </summary>
    public EnhanceData[] TableData
    {
        get
        {
            return tableData_;
        }
    }

    /// <summary>
    /// 数値から任意の状態データをセットする
    /// </summary>
    public void SetRank(int rank)
    {
        rank_ = Mathf.Clamp(rank, 0, tableData_.Length - 1);
        // A rank at or past the table length selects no row, so CurrentData and the stats keep
        // their previous values.
        if (tableData_.Length <= rank)
        {
            return;
        }

        // Example: with 5 rows, SetRank(2) selects tableData_[2] and recomputes every stat field
        // from it.
        currentData_ = tableData_[rank];
        SetStatus();
    }

    /// <summary>
    /// 現在のRank
    /// </summary>
    public int Rank
    {
        get
        {
            return rank_;
        }
    }

    /// <summary>
    /// 現在のテーブルID
    /// </summary>
    public string TableId
    {
        get
        {
            return tableId_;
        }
    }

    /// <summary>
    /// 体力の倍率
    /// </summary>
    public float MagHp
    {
        get
        {
            return magHp_;
        }
    }

    /// <summary>
    /// 力の倍率
    /// </summary>
    public float MagStrength
    {
        get
        {
            return magStrength_;
        }
    }

    /// <summary>
    /// 加算するSp
    /// </summary>
    public int AddSp
    {
        get
        {
            return addSp_;
        }
    }

    /// <summary>
    /// 加算する攻撃回数
    /// </summary>
    public int AddHitNum
    {
        get
        {
            return addHitNum_;
        }
    }

    /// <summary>
    /// 加算するLimitLv
    /// </summary>
    public int AddLimitLv
    {
        get
        {
            return addLimitLv_;
        }
    }

    /// <summary>
    /// Stored percentages become multipliers: hp_ 20 gives MagHp of about 1.2, 0 gives 1.0, and a
    /// negative value gives a multiplier below 1.
    /// </summary>
    private void SetStatus()
    {
        //パラメータ情報にを数値を変換して代入
        magHp_ = 1f + (currentData_.MasterData.hp_ / 100f);
        magStrength_ = 1f + (currentData_.MasterData.strength_ / 100f);
        // Sp, hit count and limit level are taken as plain amounts to add, with no conversion.
        addSp_ = currentData_.MasterData.sp_;
        addHitNum_ = currentData_.MasterData.hitNum_;
        addLimitLv_ = currentData_.MasterData.limitLv_;
    }
}
