/*
 * A spirit ball price asset loaded by integer ID. Its item sets are read and written through the
 * named custom converters.
 */
using System;
using UnityEngine;


[Serializable]
public class SpiritBallPriceMasterData
	: UniqueMasterData
{
	/// <summary>
	// SepaKey
	/// </summary>
	[MasterDataField]
	public int id_;

	/// <summary>
	// SepaValue
	/// </summary>
	[MasterDataField(
		CustomRead="Str2ItemArray",
		CustomWrite="ItemArray2Str")]
	[SQLField]
	public ItemSet[] itemSet_;

	public override object ID
	{
	    get { return id_; }
	}

	public static SpiritBallPriceMasterData Load(int id)
	{
		return ResourceLoader.Load<SpiritBallPriceMasterData>(id,
			ResourceLoader.DataFolder.SpiritBallPrice);
	}

	protected override void VALID_CHECK_IMPL()
	{
	}

	[Serializable]
	public class ItemSet
	{
		/// <summary>
		/// Each set pairs a value with a yen amount.
		/// </summary>
		public int value_;
		public int yen_;
	}
}
