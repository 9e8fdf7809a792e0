/*
 * Float multiplier table keyed by name and read by combo count.
 */
using UnityEngine;

public class ComboRateTableMasterData : UniqueMasterData
{
	[MasterDataField()]
	public string name_;
	
	[MasterDataField(OccupancyColumn = 101)]
	public float[] table_;
	public int TableSize
	{
		get { return table_.Length; }
	}
	
	/// <summary>
	/// Uses combo directly as the index, so combo 0 reads table_[0]. A negative combo or an empty
	/// table gives 1.
	/// </summary>
	public float GetAmount(int combo)
	{
        return ComboTableMasterData.TableRefer(table_, combo, 1f);
	}
	
	public override object ID
	{
		get { return name_; }
	}

    protected override void VALID_CHECK_IMPL()
    {
    }
}
