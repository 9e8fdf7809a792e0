/*
 * Editor-authored table of format strings per rarity type. GetFormat scans from the start and
 * returns the first match's format. A rarity with no entry yields an empty string.
 */
using UnityEngine;

/// <summary>
/// レアリティ固定文言データ.
/// </summary>
public class MenuRarityFixedSentenceData : ScriptableObject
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
		public RarityValue.Type type_;
		public string format_;
	}

	/// <summary>リスト</summary>
	public Item[] ItemList { get { return list_; } }

	/// <summary>
	/// 書式を取得する.
	/// </summary>
	public string GetFormat(RarityValue.Type type)
	{
		var index = list_.FindIndex(item => item.type_ == type);
		if (index < 0)
		{
			return string.Empty;
		}
		return list_[index].format_;
	}
}
