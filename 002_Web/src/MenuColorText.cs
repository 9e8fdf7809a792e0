using UnityEngine;
using TMPro;

/// <summary>
/// 色付きテキスト用クラス
/// </summary>
public class MenuColorText
{
	/// <summary>
	/// テキスト取得
	/// </summary>
	private TextMeshProUGUI text_;

	/// <summary>
	/// 基本色取得
	/// </summary>
	private Color default_;
	
	/// <summary>
	/// 変更色取得
	/// </summary>
	private Color change_;

	/// <summary>
	/// コンテンツの内容取得
	/// </summary>
	public string Contents { get { return text_.text; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuColorText(TextMeshProUGUI text)
	{
		text_ = text;
		// The text's colour at build time becomes the colour used when isChange is false.
		default_ = text_.color;
		// With no colour given, the changed colour is the stock-over colour.
		change_ = MenuProperty.GetStockOverColor();
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuColorText(TextMeshProUGUI text, Color change)
	{
		text_ = text;
		default_ = text_.color;
		change_ = change;
	}

	/// <summary>
	/// テキストの設定
	/// </summary>
	public void Set(string text, bool isChange)
	{
		text_.text = text;
		text_.color = isChange ? change_ : default_;
	}
}
