/*
 * Holds the six strings shown for an equipment: name, four stats and description. The constructor
 * and SetParam(null) both fill placeholders: the blank name and description from
 * MixedTextMasterData and a full-width zero for each stat. SetParam(data) formats the values from
 * data.
 */
using UnityEngine;
using TMPro;
using starling;

/// <summary>
/// 装備詳細画面に表示する情報のパラメータ
/// </summary>
public class MenuEquipmentDetailParam
{
	public MenuEquipmentDetailParam()
	{
		SetParam();
	}

	public string Name { get; private set; }
	public string Hp { get; private set; }
	public string Atk { get; private set; }
	public string Sp { get; private set; }
	public string Hit { get; private set; }
	public string Description { get; private set; }
	
	private void SetParam()
	{
		Name = MixedTextMasterData.GetValue("MenuBlankEquipment");
		Hp = "０";
		Atk = "０";
		Sp = "０";
		Hit = "０";
		Description = MixedTextMasterData.GetValue("MenuBlankDescription");
	}

	/// <summary>
	/// 武具情報からパラメータを取得する
	/// </summary>
	/// <param name="data"></param>
	public void SetParam(EquipmentData data)
	{
		if (data == null)
		{
			SetParam();
			return;
		}

		Name = data.Name;
		Hp = data.Hp.ToString();
		// Attack is shown from Strength.
		Atk = data.Strength.ToString();
		Sp = data.Sp.ToString();
		// Hit is shown from HitNum.
		Hit = data.HitNum.ToString();
		Description = data.Description;
	}
}
