/*
 * Shows an equipment's ability name in a prefab instance placed at the given parent. The instance
 * starts hidden, and SetAbilityInfo shows it only when the data carries an ability.
 */
using UnityEngine;
using TMPro;
using starling;

using DAccessory = EquipmentData;

/// <summary>
/// 説明クラス
/// </summary>
public class MenuEquipmentDetailAbility
{
	public MenuEquipmentDetailAbility(RectTransform parent)
	{
		cacheObj_ = new CachedGameObject("UI/Equipment/Parts/Ability");
		// The instance is sized to the parent's sizeDelta so it fills the placeholder.
		object_ = new MenuInstantiateObject(
				parent, cacheObj_.I, "Ability", parent.sizeDelta);
		GameObject go = object_.GetObject();
		go.SetActive(false); // はじめはオフにしておく
		abilityText_ = go.transform.Find("Text").GetComponent<TextMeshProUGUI>();
	}

	/// <summary>
	/// 説明情報の設定
	/// </summary>
	/// <param name="data"></param>
	public void SetAbilityInfo(DAccessory data)
	{
		GameObject go = object_.GetObject();
		// With no ability the panel is hidden and the text keeps whatever it showed before.
		if (data.Ability == null) {
			go.SetActive(false);
			return;
		}
		go.SetActive(true);
		abilityText_.text = data.Ability.Name;
	}

	/// <summary>
	/// 能力オブジェクト
	/// </summary>
	private MenuInstantiateObject object_;

	/// <summary>
	/// 能力テキスト
	/// </summary>
	private TextMeshProUGUI abilityText_;

	/// <summary>
	/// キャッシュクラス
	/// </summary>
	private CachedGameObject cacheObj_ = null;
}
