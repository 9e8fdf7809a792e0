/*
 * Writes an equipment's name, four stats and description into text components under a root
 * transform. Setup passes the data through MenuEquipmentDetailParam, so null data shows
 * placeholders, and then writes each string to the TextMeshPro text found at a fixed path.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// 武具詳細のステータス設定クラス
/// </summary>
public class MenuEquipmentDetailSetStatus
{
	public MenuEquipmentDetailSetStatus(Transform root)
	{
		root_ = root;
		// One param object is created here and reused by every Setup call.
		param_ = new MenuEquipmentDetailParam();
	}

	/// <summary>
	/// パラメータ
	/// </summary>
	public MenuEquipmentDetailParam Param
	{
		get { return param_; }
	}
	
	/// <summary>
	/// 設定
	/// </summary>
	/// <param name="data"></param>
	public void Setup(EquipmentData data)
	{
		// Null data falls back to the placeholder values rather than failing.
		param_.SetParam(data);
		{
			// Each path is null-checked, so a layout missing a node just skips that field.
			Transform trans = root_.Find("Name/TextName");
			if (trans != null){
				TextMeshProUGUI obj = trans.GetComponent<TextMeshProUGUI>();
				obj.text = param_.Name;
			}
		}
		{
			// Hp uses the Val node here. The list plate reads Hp from a Count node instead.
			Transform trans = root_.Find("Hp/Body/Val");
			if (trans != null){
				TextMeshProUGUI obj = trans.GetComponent<TextMeshProUGUI>();
				obj.text = param_.Hp;
			}
		}
		{
			Transform trans = root_.Find("Atk/Body/Val");
			if (trans != null){
				TextMeshProUGUI obj = trans.GetComponent<TextMeshProUGUI>();
				obj.text = param_.Atk;
			}
		}
		{
			Transform trans = root_.Find("Sp/Body/Val");
			if (trans != null){
				TextMeshProUGUI obj = trans.GetComponent<TextMeshProUGUI>();
				obj.text = param_.Sp;
			}
		}
		{
			Transform trans = root_.Find("Hit/Body/Val");
			if (trans != null){
				TextMeshProUGUI obj = trans.GetComponent<TextMeshProUGUI>();
				obj.text = param_.Hit;
			}
		}
		{
			Transform trans = root_.Find("Description/Text");
			if (trans != null){
				TextMeshProUGUI obj = trans.GetComponent<TextMeshProUGUI>();
				obj.text = param_.Description;
			}
		}
	}

	private Transform root_;
	private MenuEquipmentDetailParam param_;
}
