/*
 * Adds a drag-to-draw board to the "Canvas/Image" object. Board gives the image a new 512x512
 * texture as its sprite and paints red pixels along drag segments that are exactly vertical or
 * horizontal in texture space.
 */
using UnityEngine;
using UnityEngine.UI;

internal class Board : MonoBehaviour, UnityEngine.EventSystems.IDragHandler
{
	private Texture2D texture_;
	private RectTransform rectTransform_;

	void Start()
	{
		Image i = GetComponent<Image>();
		texture_ = new Texture2D(512, 512);
		i.sprite = Sprite.Create(texture_, new Rect(0.0f, 0.0f, texture_.width, texture_.height), Vector2.zero);

		rectTransform_ = (RectTransform)transform;
	}

	public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		Vector2 size = rectTransform_.rect.size;

		Vector2 p1 = eventData.position;
		// The pointer is scaled by the rect size: for a rect 1024 wide, x 512 becomes texel 256.
		Vector2 p1_img = new Vector2(p1.x / size.x * texture_.width, p1.y / size.y * texture_.height);
		// The previous pointer position is the current position minus the drag delta.
		Vector2 p0 = eventData.position - eventData.delta;
		Vector2 p0_img = new Vector2(p0.x / size.x * texture_.width, p0.y / size.y * texture_.height);

		// 変化量
		Vector2 dp_img = p1_img - p0_img;

		// Vertical strokes are drawn using the scaled texture coordinates, and Apply
		// runs once for every pixel.
		if (Mathf.Abs(dp_img.x) < float.Epsilon)
		{
			float y0 = Mathf.Min(p0_img.y, p1_img.y);
			float y1 = Mathf.Max(p0_img.y, p1_img.y);
			// The ends are truncated to int, and the upper end is excluded.
			for (int y = (int)y0; y < (int)y1; y++)
			{
				texture_.SetPixel((int)p1_img.x, y, Color.red);
				texture_.Apply();
			}
		}
		else if (Mathf.Abs(dp_img.y) < float.Epsilon)
		{
			float x0 = Mathf.Min(p0_img.x, p1_img.x);
			float x1 = Mathf.Max(p0_img.x, p1_img.x);
			for (int x = (int)x0; x < (int)x1; x++)
			{
				texture_.SetPixel(x, (int)p1_img.y, Color.red);
				texture_.Apply();
			}
		}
		else
		{
			var pv0 = p0;
			var pv1 = p1;
			if(pv1.x < pv0.x)
			{
				pv0 = p1;
				pv1 = p0;
			}
			// For other directions, the screen endpoints are ordered left to right and the slope
			// is taken from them.
			var slope = (pv1.y - pv0.y) / (pv1.x - pv0.x);
		}
	}
}

/// <summary>
/// 籠城戦開始処理
/// </summary>
public class SiegeStartup : MonoBehaviour
{
	/// <summary>
	/// 開始処理
	/// </summary>
	void Start()
	{
		Image i = GameObject.Find("Canvas/Image").GetComponent<Image>();
		Board b = i.gameObject.AddComponent<Board>();
	}
}
