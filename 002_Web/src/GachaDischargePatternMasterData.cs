using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 出現パターンマスターデータ.
/// </summary>
[System.Serializable]
public class GachaDischargePatternMasterData
{
	/// <summary>
	/// ID.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int id_;

	/// <summary>
	/// 名称.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private string name_;

	/// <summary>
	/// 説明文.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private string description_;

	/// <summary>
	/// ガチャ放出ID_1.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId1_;

	/// <summary>
	/// ガチャ放出ID1抽選対象.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId1Lotto_;

	/// <summary>
	/// ガチャ放出ID_2.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId2_;

	/// <summary>
	/// ガチャ放出ID2抽選対象.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId2Lotto_;

	/// <summary>
	/// ガチャ放出ID_3.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId3_;

	/// <summary>
	/// ガチャ放出ID3抽選対象.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId3Lotto_;

	/// <summary>
	/// ガチャ放出ID_4.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId4_;

	/// <summary>
	/// ガチャ放出ID4抽選対象.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId4Lotto_;

	/// <summary>
	/// ガチャ放出ID_5.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId5_;

	/// <summary>
	/// ガチャ放出ID5抽選対象.
	/// </summary>
	[MasterDataField]
	[UnityEngine.SerializeField]
	[SQLField]
	private int dischargeMasterId5Lotto_;

	/// <summary>
	/// ID.
	/// </summary>
	public int Id { get { return id_; } }

	/// <summary>
	/// 名称.
	/// </summary>
	public string Name { get { return name_; } }

	/// <summary>
	/// 説明文.
	/// </summary>
	public string Description { get { return description_; } }

	/// <summary>
	/// ガチャ放出ID_1.
	/// </summary>
	public int DischargeMasterId1 { get { return dischargeMasterId1_; } }

	/// <summary>
	/// ガチャ放出ID1抽選対象.
	/// </summary>
	public int DischargeMasterId1Lotto { get { return dischargeMasterId1Lotto_; } }

	/// <summary>
	/// ガチャ放出ID_2.
	/// </summary>
	public int DischargeMasterId2 { get { return dischargeMasterId2_; } }

	/// <summary>
	/// ガチャ放出ID2抽選対象.
	/// </summary>
	public int DischargeMasterId2Lotto { get { return dischargeMasterId2Lotto_; } }

	/// <summary>
	/// ガチャ放出ID_3.
	/// </summary>
	public int DischargeMasterId3 { get { return dischargeMasterId3_; } }

	/// <summary>
	/// ガチャ放出ID3抽選対象.
	/// </summary>
	public int DischargeMasterId3Lotto { get { return dischargeMasterId3Lotto_; } }

	/// <summary>
	/// ガチャ放出ID_4.
	/// </summary>
	public int DischargeMasterId4 { get { return dischargeMasterId4_; } }

	/// <summary>
	/// ガチャ放出ID4抽選対象.
	/// </summary>
	public int DischargeMasterId4Lotto { get { return dischargeMasterId4Lotto_; } }

	/// <summary>
	/// ガチャ放出ID_5.
	/// </summary>
	public int DischargeMasterId5 { get { return dischargeMasterId5_; } }

	/// <summary>
	/// ガチャ放出ID5抽選対象.
	/// </summary>
	public int DischargeMasterId5Lotto { get { return dischargeMasterId5Lotto_; } }


	/// <summary>
	/// This yields (discharge ID, weight) pairs in slot order 1 to 5. A slot whose lotto weight is
	/// zero or negative is left out whatever its ID is, so a pattern with no positive weights
	/// yields nothing. For example, weights 3, 0, 1, 0, 0 yield two pairs, (id1, 3) and (id3, 1).
	/// </summary>
	public IEnumerable<KeyValuePair<int, int>> GetIdWeightPairs()
	{
		if (DischargeMasterId1Lotto > 0)
		{
			yield return new KeyValuePair<int, int>(DischargeMasterId1, DischargeMasterId1Lotto);
		}
		if (DischargeMasterId2Lotto > 0)
		{
			yield return new KeyValuePair<int, int>(DischargeMasterId2, DischargeMasterId2Lotto);
		}
		if (DischargeMasterId3Lotto > 0)
		{
			yield return new KeyValuePair<int, int>(DischargeMasterId3, DischargeMasterId3Lotto);
		}
		if (DischargeMasterId4Lotto > 0)
		{
			yield return new KeyValuePair<int, int>(DischargeMasterId4, DischargeMasterId4Lotto);
		}
		if (DischargeMasterId5Lotto > 0)
		{
			yield return new KeyValuePair<int, int>(DischargeMasterId5, DischargeMasterId5Lotto);
		}
	}
	
	/// <summary>
	/// 指定パターンIDのデータを取得する.
	/// </summary>
	public static GachaDischargePatternMasterData Load(int patternId)
	{
		// This returns null for an invalid ID, a bundle that is missing, or no matching pattern.
		return GachaDischargePatternMasterDataBundle.Load(patternId);
	}
}
