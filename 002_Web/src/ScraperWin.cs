/*
 * Draws no map. Its Do override yields once, fills a 2048×2048 Product with a red/green gradient,
 * and then sets Finish.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Location   = GoogleMapAPIv2.Location;

/// <summary>
/// 勝利条件表示用
/// </summary>
public class ScraperWin : ScraperBase<Color32>
{
	public ScraperWin(LANBEVOView view, Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) : base(view, centerLocation, zoomLevel, latiSideMeter, longSideMeter)
	{}

	protected override Color32 ConvertFromColor(Color32 color)
	{
		return color;
	}

	public override IEnumerable<Color32> Product2Color()
	{
		return Product;
	}

	protected override IEnumerator Do()
	{
		yield return null;

		// EntireTextureSize is set first because Product is sized from it.
		EntireTextureSize = new Point<int>(2048, 2048);

		Product = new Color32[EntireTextureSize.x_ * EntireTextureSize.y_];

		foreach (var row in Enumerable.Range(0, Product.Length))
		{
			// row is a flat index: row % width drives red and row / width drives green. The
			// product with 0xff is divided as integers before the float cast, so x 1024 and y 1024
			// give 255*1024/2048 = 127 for both.
			var r = Mathf.FloorToInt((float)(0xff * (row % EntireTextureSize.x_) / EntireTextureSize.x_));
			var g = Mathf.FloorToInt((float)(0xff * (row / EntireTextureSize.x_) / EntireTextureSize.y_));
			var b = 0x00;

			Product[row] = new Color32((byte)r, (byte)g, (byte)b, (byte)0xff);
		}

		// Finish is set only after every pixel has been written.
		Finish = true;
	}
}
