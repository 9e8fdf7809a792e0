/*
 * Editor-authored asset that lists ability filter entries. Each entry has a number, a name and an
 * array of ability type and effect number pairs. ItemList returns the serialized array reference
 * itself, so changes made through it reach the asset's data.
 */
using UnityEngine;

/// <summary>
/// アビリティフィルター項目フォーマットデータ.
/// </summary>
public class MenuAbilityFilterItemData : ScriptableObject
{
	/// <summary>絞込みデータ.</summary>
	[System.Serializable]
	public struct Ability
	{
		/// <summary>タイプ.</summary>
		public AbilityProperty.AbilityType type_;
		/// <summary>イフェクトNo.</summary>
		public int effectNo_;
	}

	/// <summary>アイテムデータ.</summary>
	[System.Serializable]
	public struct Item
	{
		/// <summary>No.</summary>
		public int no_;
		/// <summary>名前.</summary>
		public string name_;
		/// <summary>絞込みデータ.</summary>
		public Ability[] data_;
	}

	/// <summary>アイテムリスト.</summary>
	[SerializeField]
	private Item[] list_;

	public Item[] ItemList { get { return list_; } }
}
