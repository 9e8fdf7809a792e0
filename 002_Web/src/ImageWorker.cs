/*
 * Supplies grid helpers for images stored as flat row-major pixel arrays. It holds neighbour
 * offset tables, turns them into flat index offsets for a given width, picks offsets that stay
 * inside the image for a pixel on an edge or corner, converts between points and indices,
 * enumerates neighbourhoods, and cuts, tiles and merges Unity textures. The paired dx/dy tables
 * are combined by getDelta into offsets dx + dy * width, and getDelta8Array with
 * getDelta8ArrayIndex chooses the list for a pixel's position. The texture methods go through
 * Color32 arrays (GetPixels32/SetPixels32) and call Apply before returning any new texture.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public partial class ImageWorker
{
    /// <summary>
    /// Offsets of the eight neighbours, centre excluded, listed row by row from the top-left, with
    /// y growing with the row index. dx8_/dy8_ and d8_ hold the same pairs in the same order.
    /// </summary>
    public static readonly int[] dx8_  = {-1,  0,  1, -1,  1, -1,  0,  1};
    public static readonly int[] dy8_  = {-1, -1, -1,  0,  0,  1,  1,  1};
    public static readonly Point<int>[] d8_ = {
        new Point<int>(-1, -1), new Point<int>( 0, -1), new Point<int>( 1, -1),
        new Point<int>(-1,  0), new Point<int>( 1,  0), 
        new Point<int>(-1,  1), new Point<int>( 0,  1), new Point<int>( 1,  1), 
    };
    /// <summary>
    /// Same 3-by-3 block with the centre (0,0) included at position 4.
    /// </summary>
    public static readonly int[] dx9_  = {-1,  0,  1, -1,  0,  1, -1,  0,  1};
    public static readonly int[] dy9_  = {-1, -1, -1,  0,  0,  0,  1,  1,  1};
    public static readonly Point<int>[] d9_ = {
        new Point<int>(-1, -1), new Point<int>( 0, -1), new Point<int>( 1, -1),
        new Point<int>(-1,  0), new Point<int>( 0,  0), new Point<int>( 1,  0), 
        new Point<int>(-1,  1), new Point<int>( 0,  1), new Point<int>( 1,  1), 
    };
    /// <summary>
    /// Four edge-sharing neighbours in the order up, left, right, down; the 5 variant below inserts
    /// the centre in the middle.
    /// </summary>
    public static readonly int[] dx4_ = {0, -1,  1,  0};
    public static readonly int[] dy4_ = {-1, 0,  0,  1};
    public static readonly Point<int>[] d4_ = {
        new Point<int>( 0, -1),
        new Point<int>(-1,  0), new Point<int>( 1,  0), 
        new Point<int>( 0,  1), 
    };

    public static readonly int[] dx5_ = {0, -1,  0,  1,  0};
    public static readonly int[] dy5_ = {-1, 0,  0,  0,  1};
    public static readonly Point<int>[] d5_ = {
        new Point<int>( 0, -1),
        new Point<int>(-1,  0), new Point<int>( 0,  0), new Point<int>( 1,  0), 
        new Point<int>( 0,  1), 
    };


    /// <summary>
    /// Five-neighbour sets for a pixel on one border; pair a dx table with its dy table index by
    /// index. dx5Left/dy5Vert fits the right edge, dx5Right/dy5Vert the left edge, and dx5Horiz
    /// with dy5Top or dy5Bottom the bottom or top edge.
    /// </summary>
    public static readonly int[] dx5Left = {-1,  0,  -1, -1,  0};
    public static readonly int[] dx5Right= {0,  1,  1,  0,  1};
    public static readonly int[] dy5Vert  = {-1, -1,  0,  1,  1};
    public static readonly int[] dx5Horiz= {-1, 0,  1, -1,  1};
    public static readonly int[] dy5Top  = {-1, -1,  -1,  0,  0};
    public static readonly int[] dy5Bottom= {1,  1,  1,  0,  0};

    /// <summary>
    /// Three-neighbour sets for corners, named by the side the neighbours lie on. dx3LT with dy3Top
    /// gives (-1,-1),(0,-1),(-1,0) for the bottom-right corner, and dx3RB with dy3Bottom gives
    /// (1,0),(0,1),(1,1) for the top-left corner.
    /// </summary>
    public static readonly int[] dx3LT = {-1,  0,  -1};
    public static readonly int[] dx3RT = {0,  1,  1};
    public static readonly int[] dy3Top= {-1, -1,  0};
    public static readonly int[] dx3LB = {-1,  -1,  0};
    public static readonly int[] dx3RB = {1,  0,  1};
    public static readonly int[] dy3Bottom= {0,  1,  1};

    /// <summary>
    /// Together with dy15, the 24 offsets of the 5-by-5 block around a pixel with the centre left
    /// out, listed row by row.
    /// </summary>
    public static readonly int[] dx15  = {-2, -1,  0,  1,  2, -2,
                                                 -1,  0,  1,  2,
                                          -2, -1,        1,  2,
                                          -2, -1,  0,  1,  2,
                                          -2, -1,  0,  1,  2};
    public static readonly int[] dy15  = {-2, -2, -2, -2, -2, -1,
                                          -1, -1, -1, -1,  0,  0,
                                           0,  0,  1,  1,  1,  1,  
                                           1,  2,  2,  2,  2,  2};  
    /// <summary>
    /// x-offset tables in a 3-by-3 slot layout: corner tables at the corners, dx5Left and dx5Right
    /// at the sides, dx8_ in the centre and dx5_ at the top and bottom middle.
    /// </summary>
    public static readonly int[][] dx8List2d_ = {
        //LT
        dx3LT, dx5_, dx3RT,
        dx5Left, dx8_, dx5Right,
        dx3LB, dx5_, dx3RB
    };
    /// <summary>
    /// Each Texture2D overload only reads image.width and forwards to its int overload.
    /// </summary>
    public static int[] getDelta3RB(Texture2D image) {
        return getDelta3RB(image.width);
    }
    public static int[] getDelta3RB(int width){
        return getDelta(dx3RB, dy3Bottom, width);
    }
    public static int[] getDelta3LB(Texture2D image) {
        return getDelta3LB(image.width);
    }
    public static int[] getDelta3LB(int width){
        return getDelta(dx3LB, dy3Bottom, width);
    }
    public static int[] getDelta3RT(Texture2D image) {
        return getDelta3RT(image.width);
    }
    public static int[] getDelta3RT(int width){
        return getDelta(dx3RT, dy3Top, width);
    }
    public static int[] getDelta3LT(Texture2D image) {
        return getDelta3LT(image.width);
    }
    public static int[] getDelta3LT(int width){
        return getDelta(dx3LT, dy3Top, width);
    }
    public static int[] getDelta5Left(Texture2D image) {
        return getDelta5Left(image.width);
    }
    public static int[] getDelta5Left(int width){
        return getDelta(dx5Left, dy5Vert, width);
    }
    public static int[] getDelta5Right(Texture2D image) {
        return getDelta5Right(image.width);
    }
    public static int[] getDelta5Right(int width){
        return getDelta(dx5Right, dy5Vert, width);
    }
    public static int[] getDelta5Top(Texture2D image) {
        return getDelta5Top(image.width);
    }
    public static int[] getDelta5Top(int width){
        return getDelta(dx5Horiz, dy5Top, width);
    }
    public static int[] getDelta5Bottom(Texture2D image) {
        return getDelta5Bottom(image.width);
    }
    public static int[] getDelta5Bottom(int width){
        return getDelta(dx5Horiz, dy5Bottom, width);
    }
    public static int[] getDelta8(Texture2D image) {
        return getDelta8(image.width);
    }
    public static int[] getDelta8(int width){
        return getDelta(dx8_, dy8_, width);
    }
    /// <summary>
    /// Yields p itself plus its in-image neighbours: up to nine points, fewer at the border.
    /// </summary>
    public static IEnumerable<Point<int>> getNeighbor8(Point<int> p, int width, int height) {
        return GetNeighbor(p, width, height, 1);
    }
    public static IEnumerable<Point<int>> GetNeighbor(Point<int> p, int width, int height, int neighborSize) {
        return GetNeighbor(p, width, height, neighborSize, neighborSize);
    }
    /// <summary>
    /// Yields every point of the box p ± (neighborSizeX, neighborSizeY), p included, clipped to
    /// 0..width-1 and 0..height-1, with x in the outer loop. Example: p=(0,0), size 1 and a 5x5
    /// image give min (0,0), max (2,2) and the points (0,0),(0,1),(1,0),(1,1).
    /// </summary>
    public static IEnumerable<Point<int>> GetNeighbor(Point<int> p, int width, int height, int neighborSizeX = 1, int neighborSizeY = 1) {
        var min = new Point<int>(Mathf.Max(0, p.x_ - neighborSizeX), Mathf.Max(0, p.y_ - neighborSizeY));
        // max is exclusive, hence the +1. If p lies so far outside the image that max falls below
        // min, Enumerable.Range gets a negative count and throws once enumeration starts.
        var max = new Point<int>(Mathf.Min(width, p.x_ + neighborSizeX + 1), Mathf.Min(height, p.y_ + neighborSizeY + 1));
        foreach(var x in Enumerable.Range(min.x_, max.x_ - min.x_)) {
            foreach(var y in Enumerable.Range(min.y_, max.y_ - min.y_)) {
                yield return new Point<int>(x, y);
            }
        }
    }
    /// <summary>
    /// Flat offset lists for the nine position classes (four corners, four edges, interior), in the
    /// slot order that getDelta8ArrayIndex computes; built anew on each call.
    /// </summary>
    public static int[][] getDelta8Array(int width){
        return new int[][]{
            getDelta3LT(width), getDelta5Top(width), getDelta3RT(width),
            getDelta5Left(width), getDelta8(width), getDelta5Right(width),
            getDelta3LB(width), getDelta5Bottom(width), getDelta3RB(width),
        };
    }

    /// <summary>
    /// Slot 4 is the interior. x==0 adds 1, x==width-1 subtracts 1, y==0 adds 3 and y==height-1
    /// subtracts 3, so the chosen list points away from the border. Example: top-left (0,0) gives
    /// 1+3+4=8, the 3RB list (1, width, width+1); bottom-right gives 0, the 3LT list.
    /// </summary>
    public static int getDelta8ArrayIndex(int x, int y, int width, int height){
        return (x == 0 ? 1 : 0) - (x == width - 1 ? 1 : 0) + 3 * ((y == 0 ? 1 : 0) 
                       - (y == height - 1  ? 1 : 0)) + 4;
    }
    /// <summary>
    /// Splits a flat row-major index into x = index % width and y = index / width.
    /// </summary>
    public static int getDelta8ArrayIndex(int index, int width, int height) {
        return getDelta8ArrayIndex(index % width, index / width, width, height);
    }
    /// <summary>
    /// Builds all nine lists on every call and returns one; ExpandColor builds the array once
    /// instead and indexes it per pixel.
    /// </summary>
    public static int[] getDelta8Of(int index, int width, int height) {
        return getDelta8Array(width)[getDelta8ArrayIndex(index, width, height)];
    }
    public static int[] getDelta8Of(int x, int y, int width, int height) {
        return getDelta8Array(width)[getDelta8ArrayIndex(x, y, width, height)];
    }
    public static int[] getDelta8Of(Point<int> p, int width, int height) {
        return getDelta8Of(p.x_, p.y_, width, height);
    }

    public static int[] getDelta4(Texture2D image) {
        return getDelta4(image.width);
    }
    public static int[] getDelta4(int width){
        return getDelta(dx4_, dy4_, width);
    }
    public static int[] getDelta9(Texture2D image) {
        return getDelta9(image.width);
    }
    public static int[] getDelta9(int width){
        return getDelta(dx9_, dy9_, width);
    }
    /// <summary>
    /// Converts each (dx[i], dy[i]) pair into the flat offset dx + dy * width; dy must be at least
    /// as long as dx. Example: width 10 turns (-1,-1) into -11 and (1,1) into 11.
    /// </summary>
    static int[] getDelta(int[] dx, int[] dy, int width) {
        var ret = new int[dx.Length];
        for(int i = 0; i < dx.Length; i++) {
            ret[i] = dx[i] + dy[i] * width;
        }
        return ret;
    }
    public static Point<int> Index2Point(int index, int width) {
        return new Point<int>(index % width, index / width);
    }
    /// <summary>
    /// Row-major mapping index = x + y * width, which inverts Index2Point for 0 &lt;= x &lt; width.
    /// </summary>
    public static int Point2Index(int x, int y, int width) {
        return x + y * width;
    }
    public static int Point2Index(Point<int> p, int width){
        return Point2Index(p.x_, p.y_, width);
    }
    /// <summary>
    /// Cuts a row-major pixel array into a [tileX, tileY] grid of new oneTextureWidth x
    /// oneTextureHeight textures. Tiles at the right and bottom that reach past the image keep
    /// whatever pixels a new Texture2D starts with.
    /// </summary>
    public static Texture2D[,] SplitTextures(Color32[] pixels, 
                                              int entireTextureWidth, 
                                              int entireTextureHeight, 
                                              int oneTextureWidth, 
                                              int oneTextureHeight) {
        // Number of tiles per axis, rounded up. Example: 100x50 with 32x32 tiles gives 4 by 2.
        int texNumX = entireTextureWidth % oneTextureWidth == 0 ? entireTextureWidth / oneTextureWidth : Mathf.CeilToInt(1.0f * entireTextureWidth / oneTextureWidth);
        int texNumY = entireTextureHeight % oneTextureHeight == 0 ? entireTextureHeight / oneTextureHeight : Mathf.CeilToInt(1.0f * entireTextureHeight / oneTextureHeight);
        var ret = new Texture2D[texNumX, texNumY];
        var pix = new Color32[texNumX, texNumY][];
        foreach(var x in Enumerable.Range(0, texNumX)) {
            foreach(var y in Enumerable.Range(0, texNumY)) {
                ret[x, y] = new Texture2D(oneTextureWidth, oneTextureHeight);
                // Each tile's pixel buffer is filled first and written back once with SetPixels32
                // and Apply below.
                pix[x, y] = ret[x, y].GetPixels32();
            }
        }
        // Routes each source pixel to its tile and position. Example (100 wide, 32x32 tiles):
        // index 3250 is x=50, y=32, tile (1,1), local (18,0), buffer slot 18.
        foreach(var t in pixels.Select((v, i) => new { v, i })) {
            var y = t.i / entireTextureWidth;
            var x = t.i % entireTextureWidth;
            var tx = x / oneTextureWidth;
            var ty = y / oneTextureHeight;
            var tix = x % oneTextureWidth;
            var tiy = y % oneTextureHeight;
            pix[tx, ty][tix + tiy * oneTextureWidth] = t.v;
        }
        foreach(var x in Enumerable.Range(0, texNumX)) {
            foreach(var y in Enumerable.Range(0, texNumY)) {
                ret[x, y].SetPixels32(pix[x, y]);
                ret[x, y].Apply();
            }
        }
        return ret;
    }
    // 画像を小さな画像に分割する。
    public static IEnumerable<Texture2D> ISplitTextures(Color32[] pixels,
                                              int entireTextureWidth,
                                              int entireTextureHeight,
                                              int oneTextureWidth,
                                              int oneTextureHeight)
    {
        int texNumX = entireTextureWidth % oneTextureWidth == 0 ? entireTextureWidth / oneTextureWidth : Mathf.CeilToInt(1.0f * entireTextureWidth / oneTextureWidth);
        int texNumY = entireTextureHeight % oneTextureHeight == 0 ? entireTextureHeight / oneTextureHeight : Mathf.CeilToInt(1.0f * entireTextureHeight / oneTextureHeight);
        // One RGB24 texture without mipmaps is reused. Every tile overwrites its pixels and the
        // same object is yielded each time, so a caller must use or copy each tile before asking
        // for the next.
        var ret = new Texture2D(oneTextureWidth, oneTextureHeight, TextureFormat.RGB24, false);
        var pix = ret.GetPixels32();
        // Tiles come out row by row, left to right within a row.
        foreach(var y in Enumerable.Range(0, texNumY)) {
            foreach(var x in Enumerable.Range(0, texNumX)) {
                foreach(var _y in Enumerable.Range(0, oneTextureHeight)) {
                    var bse = _y * oneTextureWidth;
                    foreach(var _x in Enumerable.Range(0, oneTextureWidth)) {
                        var ex = x * oneTextureWidth + _x;
                        var ey = y * oneTextureHeight + _y;
                        // Parts of a tile past the image's right or bottom edge are painted
                        // Color32Ex.black_.
                        if(ex < entireTextureWidth && ey < entireTextureHeight) {
                            pix[_x + bse] = pixels[ex + ey * entireTextureWidth];
                        } else {
                            pix[_x + bse] = Color32Ex.black_;
                        }
                    }
                }
                ret.SetPixels32(pix);
                ret.Apply();
                yield return ret;
            }
        }
    }
    public static Color32[] GetPartPixels(Texture2D texture, int minX, int minY, int width, int height, out Point<int> realSize) {
        return GetPartPixels(texture.GetPixels32(), texture.width, texture.height, minX, minY, width, height, out realSize);
    }
    /// <summary>
    /// The pixels of the part of a width x height image inside the rectangle, which is cut to the
    /// image; realSize is the size of what remains (null when nothing does).
    /// </summary>
    public static Color32[] GetPartPixels(Color32[] pixels, int textureWidth, int textureHeight, int minX, int minY, int width, int height, out Point<int> realSize) {
        // Clips the rectangle to the texture. Example: 10x10, minX=-2, minY=8 and size 5x5 give x
        // 0..3 and y 8..10, so realSize is (3,2) and 3 pixels are copied from indices 80 and 90.
        int x0 = Mathf.Max(minX, 0), y0 = Mathf.Max(minY, 0);
        int x1 = Mathf.Min(minX + width, textureWidth), y1 = Mathf.Min(minY + height, textureHeight);
        realSize = new Point<int>(Mathf.Max(x1 - x0, 0), Mathf.Max(y1 - y0, 0));
        // An empty intersection returns null, with realSize as computed (at least one side 0).
        if(realSize.x_ == 0 || realSize.y_ == 0) {
            return null;
        }
        var ret = new Color32[realSize.x_ * realSize.y_];
        for(int y = 0; y < realSize.y_; y++) {
            // One Array.Copy per row, since each clipped row is contiguous in the source.
            Array.Copy(pixels, (y0 + y) * textureWidth + x0, ret, y * realSize.x_, realSize.x_);
        }
        return ret;
    }
    /// <summary>
    /// Lays equal-sized textures out numX to a row, the first at the bottom left; realSize is the
    /// merged size (null when there are no textures).
    /// </summary>
    public static Color32[] MergeTexture(Texture2D[] textures, int numX, out Point<int> realSize) {
        if(textures == null || textures.Length == 0) {
            realSize = PointEx.intZero_;
            return null;
        }
        // Every texture is taken to be the first one's size; w and h set the stride of the merged
        // array.
        int w = textures[0].width, h = textures[0].height;
        // Rows needed, rounded up; slots after the last texture stay default(Color32). Example: 5
        // textures of 4x4 with numX 2 give 3 rows and realSize (8,12).
        int numY = (textures.Length + numX - 1) / numX;
        realSize = new Point<int>(w * numX, h * numY);
        var ret = new Color32[realSize.x_ * realSize.y_];
        for(int i = 0; i < textures.Length; i++) {
            var pix = textures[i].GetPixels32();
            // Texture i goes to column i % numX and row i / numX; in the example above, texture 3
            // lands at ox 4, oy 4.
            int ox = i % numX * w, oy = i / numX * h;
            for(int y = 0; y < h; y++) {
                Array.Copy(pix, y * w, ret, (oy + y) * realSize.x_ + ox, w);
            }
        }
        return ret;
    }
    /// <summary>
    /// Wraps GetPartPixels in a new Texture2D of the clipped size; null when none of the rectangle
    /// lies inside.
    /// </summary>
    public static Texture2D GetPartTexture(Texture2D texture, int minX, int minY, int width, int height) {
        Point<int> realSize;
        var pix = GetPartPixels(texture, minX, minY, width, height, out realSize);
        if(pix == null) {
            return null;
        }
        var ret = new Texture2D(realSize.x_, realSize.y_);
        ret.SetPixels32(pix);
        ret.Apply();
        return ret;
    }
    /// <summary>
    /// Wraps the Color32 overload in a new texture; null for a null or empty array.
    /// </summary>
    public static Texture2D MergeTexture(Texture2D[] textures, int numX) {
        Point<int> realSize;
        var pix = MergeTexture(textures, numX, out realSize);
        if(pix == null) {
            return null;
        }
        var ret = new Texture2D(realSize.x_, realSize.y_);
        ret.SetPixels32(pix);
        ret.Apply();
        return ret;
    }
    /// <summary>
    /// Yields the square ring at Chebyshev distance len: 8 * len points, or just (0,0) for len 0.
    /// Each step i gives one point on each of the four sides, and points near the side centres come
    /// before the corners. Example len 1: (-1,0),(0,1),(1,0),(0,-1), then
    /// (-1,-1),(-1,1),(1,1),(1,-1).
    /// </summary>
    public static IEnumerable<Point<int>> NeighborPoints(int len) {
        var ret = new Point<int>(0, 0);
        if(len == 0) {
            yield return ret;
            yield break;
        }
        var size = 2 * len;
        for(int i = 0; i < size; i++) {
            // Even i gives (i+1)/2 and odd i its negative, so r runs 0, -1, 1, -2 … and 2*len
            // steps cover -len..len-1 once each. Each side leaves out one end, which the next side
            // covers as its corner.
            var r = (i & 0x1) == 0 ? (i + 1) / 2 : -(i + 1) / 2;
            ret.x_ = -len;
            ret.y_ = r;
            yield return ret;
            ret.x_ = r;
            ret.y_ = len;
            yield return ret;
            ret.x_ = len;
            ret.y_ = -r;
            yield return ret;
            ret.x_ = -r;
            ret.y_ = -len;
            yield return ret;
        }
        yield break;
    }
    /// <summary>
    /// Concatenates rings 0..len, nearest first, giving all (2*len+1)^2 points of the square.
    /// </summary>
    public static IEnumerable<Point<int>> NeighborPointAll(int len) {
        return Enumerable.Range(0, len + 1).SelectMany(NeighborPoints);
    }
}
