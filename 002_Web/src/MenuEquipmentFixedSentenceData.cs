/*
 * Editor-authored table of format strings keyed by equipment category. GetFormat searches from the
 * start and returns the first match's format. When the category is missing, it returns an empty
 * string.
 */
using UnityEngine;

/// <summary>
/// 装備分類固定文言データ.
/// </summary>
public class MenuEquipmentFixedSentenceData : ScriptableObject
{
	/// <summary>アイテムリスト.</summary>
	[SerializeField]
	private Item[] list_;

	/// <summary>
	/// 構成要素.
	/// </summary>
	[System.Serializable]
	public struct Item
	{
		public EquipmentCategory type_;
		public string format_;
	}

	/// <summary>リスト</summary>
	public Item[] ItemList { get { return list_; } }

	/// <summary>
	/// 書式を取得する.
	/// </summary>
	public string GetFormat(EquipmentCategory type)
	{
		var index = list_.FindIndex(item => item.type_ == type);
		if (index < 0)
		{
			return string.Empty;
		}
		return list_[index].format_;
	}
}
