/*
 * Integer table keyed by name, read per combo through a clamping lookup that
 * ComboRateTableMasterData also uses.
 */
using UnityEngine;
using SERIALIZABLE = UnityEngine.SerializeField; // NOTE ダンプ用


public class ComboTableMasterData : UniqueMasterData
{
	[MasterDataField()]
	public string name_;
	
	[MasterDataField(OccupancyColumn = 101)]
	public int[] table_;
			
	/// <summary>
	/// Shifts by one, so combo 1 reads table_[0] and combo 0 gives 0.
	/// </summary>
	public int GetAmount(int combo)
	{
        return TableRefer(table_, combo-1, 0);
    }

    /// <summary>
    /// Indexes past the end return the last element, so with 101 entries index 150 gives
    /// table[100].
    /// </summary>
    public static T TableRefer<T>(T[] table, int index, T initValue)
    {
        if (index < 0 || table.Length == 0) {
            return initValue; // 初期化時や0コンボ時などが該当
        }
        if (index < table.Length) {
            return table[index];
        }
        return table[table.Length - 1]; // 99コンボ以上は末尾
    }

	public override object ID
	{
		get { return name_; }
	}

    protected override void VALID_CHECK_IMPL()
    {
    }
}
