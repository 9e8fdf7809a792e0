/*
 * Singleton that, on construction, groups every loaded enhance-table master row by tableId_ into
 * arrays and serves those arrays by table id through Load.
 */
using System.Linq;

/// <summary>
/// 強化テーブルをまとめたデータクラス
/// </summary>
public class EnhanceTableDataBundle : Singleton<EnhanceTableDataBundle>
{
    public EnhanceTableDataBundle()
    {
        // クラスからテーブル情報を取得する
        table_ = EnhanceTableMasterDataBundle.Load().values_
            .Merge2Dictionary(i => i.tableId_, i => i)
            .ToDictionary(i => i.Key, i => i.Value.ToArray());
    }

    /// <summary>
    /// キーを元に、グループで詰まったデータを取得
    /// </summary>
    public static EnhanceTableMasterData[] Load(string tableId)
    {
        // An unknown table id gives an empty array rather than null, so callers such as
        // EnhanceTableData can size and loop over the result directly.
        return Instance.table_.GetValueOrDefault(tableId) ?? new EnhanceTableMasterData[0];
    }

    private System.Collections.Generic.Dictionary<string, EnhanceTableMasterData[]> table_ = new System.Collections.Generic.Dictionary<string, EnhanceTableMasterData[]>();
}
