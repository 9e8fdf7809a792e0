/*
 * Wraps an AssistCharacterData for menu lists with its acquisition order, which is -1 when none is
 * given, and an InParty flag that callers set.
 */
using UnityEngine;

/// <summary>
/// メニュー用キママセットアップデータ情報.
/// </summary>
public class MenuAssistCharacterData
{
	/// <summary>キママセットアップデータ.</summary>
	public AssistCharacterData Data { get; private set; }
	/// <summary>獲得順.</summary>
	public int GetOrder { get; private set; }

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuAssistCharacterData(AssistCharacterData data, int no = -1)
	{
		this.Data = data;
		this.GetOrder = no;
	}

	/// <summary>編成に入っているか.</summary>
	public bool InParty { get; set; }
}
