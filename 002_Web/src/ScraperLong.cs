/*
 * Packs the road mask into bits. Each ulong holds 64 horizontally adjacent pixels, with a bit set
 * where that pixel matches roadColor_, and each row uses ProductSize.x words. OnSnapShot does the
 * packing for one captured tile at a time, while ConvertFromColor returns 0 for any colour.
 * Product2Color unpacks every word into 64 colours: roadColor_ for set bits and black_ for clear
 * ones.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Location   = GoogleMapAPIv2.Location;
using ZoomLevel  = GoogleMapAPIv2.ZoomLevel;
using MapBBox    = GoogleMapAPIv2.MapBBox;
using JpnTextHit = GoogleMapAPIv2.JpnTextHit.JpnTextHit;

public class ScraperLong : ScraperBase<ulong>
{
	public static readonly Color32 roadColor_ = MapColorTypeEx.mapColorTable_[MapColorType.Str02];

	public ScraperLong(LANBEVOView view, Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) : base(view, centerLocation, zoomLevel, latiSideMeter, longSideMeter)
	{}

	public override Point<int> ProductSize
	{
		get
		{
			// Words per row round up: a texture 100 pixels wide needs 2 words, and bits 36 to 63
			// of the second word stay clear.
			return new Point<int>(Mathf.CeilToInt(EntireTextureSize.x_ / 64.0f), EntireTextureSize.y_);
		}
	}

	protected override ulong ConvertFromColor(Color32 color)
	{
		return 0;
	}

	protected override void OnSnapShot(Color32[] pixels, int row, int column, Point<int> productPointOnTile, Point<int> texMin, Point<int> texMax)
	{
		var textureSize = VectorEx.ToPoint(LanbevoView.TextureSize);
		// The tile's origin in whole-texture coordinates; texMin and texMax are in the same space,
		// and texMax is exclusive.
		var topLeft     = new Point<int>(column * textureSize.x_, row * textureSize.y_);

		foreach (var ty in Enumerable.Range(texMin.y_, texMax.y_ - texMin.y_))
		{	
			var pixelsRowIndex   = (ty - topLeft.y_) * textureSize.x_;

			var productYIndex    = ty - productPointOnTile.y_;
			var productRowIndex  = productYIndex * ProductSize.x_;

			foreach(var tx in Enumerable.Range(texMin.x_, texMax.x_ - texMin.x_))
			{
				var productXIndex   = tx - productPointOnTile.x_;

				var pixelsColumnIndex = pixelsRowIndex + (tx - topLeft.x_);
				
				// Pixel x maps to word x/64 and bit x%64 of its row: productXIndex 130 lands in
				// word 2, bit 2.
				var productColumnIndex = productRowIndex + (productXIndex / 64);

				// Indices that fall outside the tile's pixel array or Product are skipped rather
				// than throwing.
				if(pixelsColumnIndex < 0     ||
				   pixelsColumnIndex >= pixels.Length ||
				   productColumnIndex < 0      ||
				   productColumnIndex >= Product.Length)
				{
					continue;
				}

				if (Color32Ex.Equal24(pixels[pixelsColumnIndex], roadColor_))
				{
					// Bits are only ever ORed in, never cleared, so Product must start at zero for
					// the mask to match the capture.
					Product[productColumnIndex] |= ((ulong)1 << (productXIndex % 64));
				}
			}
		}
	}

	/// <summary>
	/// The index of word i and its 64 flags, lowest bit (leftmost pixel) first.
	/// </summary>
	KeyValuePair<int, IEnumerable<ulong>> Get(int i)
	{
		return new KeyValuePair<int, IEnumerable<ulong>>(i, Enumerable.Range(0, 64).Select(bit => (Product[i] >> bit) & 1));
	}

	public override IEnumerable<Color32> Product2Color()
	{
		// The output has Product.Length*64 colours, so each row is ProductSize.x*64 wide, with
		// black padding past the texture width: 100 pixels become 128 per row.
		return Enumerable.Range(0, Product.Length).Select(i => Get(i)).SelectMany(
					a => a.Value.Select(
					b => b == 0 ? Color32Ex.black_ : roadColor_
				)
			);
	}
}
