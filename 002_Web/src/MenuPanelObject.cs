/*
 * Creates a plain colored UI panel: a new GameObject with a RectTransform and an Image, placed
 * under a parent with a given local position, size and unit scale. BlackTranslucent supplies a
 * dimming color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パネル要素生成用クラス
/// </summary>
public class MenuPanelObject
{
	/// <summary>
	/// 対象オブジェクト取得
	/// </summary>
	public GameObject Object { get; private set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuPanelObject(Transform parent, string name, Vector3 pos, Vector2 size, Color color)
	{
		Object = new GameObject(name);
		var transform = Object.AddComponent<RectTransform>();
		// SetParent keeps world position by default, so local position and scale are set after
		// parenting.
		transform.transform.SetParent(parent);
		transform.transform.localPosition = pos;
		transform.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		transform.sizeDelta = size;
		var image = Object.AddComponent<Image>();
		image.color = color;
	}

	/// <summary>
	/// COLOR::半透明黒を取得
	/// </summary>
	static public Color BlackTranslucent()
	{
		return new Color(0.0f, 0.0f, 0.0f, 0.35f);
	}
}
