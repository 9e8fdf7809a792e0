/*
 * Editor-authored table pairing GraceEffect values with format strings. GetFormat returns the
 * first matching entry's format, and an empty string when the effect has no entry.
 */
using UnityEngine;

/// <summary>
/// 恩賞効果固定文言データ.
/// </summary>
public class MenuGraceEffectFixedSentenceData : ScriptableObject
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
		public GraceEffect type_;
		public string format_;
	}

	/// <summary>リスト</summary>
	public Item[] ItemList { get { return list_; } }

	/// <summary>
	/// 書式を取得する.
	/// </summary>
	public string GetFormat(GraceEffect type)
	{
		var index = list_.FindIndex(item => item.type_ == type);
		if (index < 0)
		{
			return string.Empty;
		}
		return list_[index].format_;
	}
}
