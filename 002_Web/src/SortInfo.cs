/*
 * Holds one sort key, reset to NONE in Awake; SortWindow adds it at runtime and reads and writes
 * it.
 */
using UnityEngine;

/// <summary>
/// ソートのメニューに関する情報
/// </summary>
public class SortInfo : MonoBehaviour {
	/// <summary>ソートの種類</summary>
	public enum SORT_TYPE {
		NONE = 0	,
		ID			,
		ELEMENT		,
		RARITY		,
		LEVEL		,
		RANK	,
		STRENGTH	,
		HP	,
		RACE	,
		NEW		,
	}

	/// <summary>ソート</summary>
	public SORT_TYPE Sort { get; set; }

	/// <summary>初期化処理</summary>
    private void Awake() {
		Sort = SORT_TYPE.NONE;
	}
}
