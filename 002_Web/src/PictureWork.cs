/*
 * Converts between Color32 pixels and packed bit rows, grows one colour by a pixel, and finds
 * spaced start points on a map image classified into MapColorType values. PictureWork's static
 * methods are entry points: the ulong[] searches go to PictureWorkLong and the MapColorType search
 * to a new PictureWorkEnum. That search runs three in-place passes over the caller's array.
 * PaintUnknownPixels fills Unknown pixels from nearby known ones, EdgeExtract keeps only OtherRoad
 * pixels touching another type and marks the border, and FindCandidates picks spaced-out
 * survivors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class PictureWork {
    // width * height が pixels.Length と等しいと仮定
    public static List<int> FindCandidates(ulong[] bits, int width, int height, int pixelInterval, bool left2right = true) {
        return PictureWorkLong.FindCandidates(bits, width, height, pixelInterval, left2right);
    }
    public static List<int> FindCandidatesBothSide(ulong[] bits, int width, int height, int pixelInterval) {
        return PictureWorkLong.FindCandidatesBothSide(bits, width, height, pixelInterval);
    }
    /// <summary>
    /// Hands the array to PictureWorkEnum, which overwrites it while searching.
    /// </summary>
    public static List<int> FindCandidates(MapColorType[] pixels, int width, int height, int pixelInterval) {
        PictureWorkEnum work = new PictureWorkEnum();
        return work.FindCandidates(pixels, width, height, pixelInterval);
    }
    /// <summary>
    /// Packs each row into ceil(width / 64) ulongs: pixel x sets bit x % 64 of word x / 64 when
    /// selector accepts it, padding bits stay 0, and a trailing partial row is dropped. Example:
    /// width 100 gives 2 words per row, so x=70 in row 3 sets bit 6 of word 7.
    /// </summary>
    public static ulong[] Color2Bit(UnityEngine.Color32[] pixels, int width, Func<UnityEngine.Color32, bool> selector) {
        int intNum = Mathf.CeilToInt(width / 64.0f);
        int height = pixels.Length / width;
        var der = new ulong[height * intNum];
        foreach(int y in Enumerable.Range(0, height)) {
            int arrayIndexBase = y * intNum;
            foreach(int x in Enumerable.Range(0, width)) {
                if(selector(pixels[y * width + x])) {
                    int arrayIndex = x / 64;
                    int bitIndex = x % 64;
                    der[arrayIndexBase + arrayIndex] |= (1UL << bitIndex);
                }
            }
        }
        return der;
    }
    /// <summary>
    /// Inverse of Color2Bit: reads each word from bit 0 up and skips the padding bits at the end of
    /// each row.
    /// </summary>
    public static UnityEngine.Color32[] Bit2Color(ulong[] bits, int width, Func<bool, UnityEngine.Color32> selector) {
        int intNum = Mathf.CeilToInt(width / 64.0f);
        var height = bits.Length / intNum;
        UnityEngine.Color32[] ret = new UnityEngine.Color32[height * width];
        // endWidth is the padding per row (intNum * 64 - width) and endIntLen the bits used in a
        // row's last word. Example: width 100 gives 28 and 36; width 128 gives 0 and 64.
        var endWidth = bits.Length * 64 / height - width;
        var endIntLen = 64 - endWidth;
        int index = 0;
        foreach(var t in bits.Select((b, i) => new { i, b })) {
            int maxI = t.i % intNum == intNum - 1 ? endIntLen : 64;
            foreach(var i in Enumerable.Range(0, maxI)) {
                ret[index++] = selector((t.b & (1UL << i)) != 0UL);
            }
        }
        return ret;
    }
    /// <summary>
    /// Grows target by one pixel: each pixel equal to target by Color32Ex.Equal24 writes target
    /// into its in-image eight neighbours. Matches are read from the input and writes go to a copy,
    /// so new pixels do not spread further within one call. Example: a lone target pixel becomes a
    /// 3x3 block, or 2x2 at a corner.
    /// </summary>
    public static UnityEngine.Color32[] ExpandColor(UnityEngine.Color32[] pixels, int width, Color32 target) {
        var height = pixels.Length / width;
        UnityEngine.Color32[] ret = new UnityEngine.Color32[pixels.Length];
        pixels.CopyTo(ret, 0);
        var deltaArray = ImageWorker.getDelta8Array(width);
        for(int i = 0; i < pixels.Length; i++) {
            if(!Color32Ex.Equal24(pixels[i], target)) {
                continue;
            }
            // Picks the offset list that stays inside the image for this pixel's position.
            var dArray = deltaArray[ImageWorker.getDelta8ArrayIndex(i, width, height)];
            foreach(var d in dArray) {
                ret[i + d] = target;
            }
        }
        return ret;
    }
}

public class PictureWorkEnum
{
    public PictureWorkEnum()
    {

    }
    /// <summary>
    /// Fills each Unknown pixel with the first known value found on square rings of growing radius
    /// i = 1 .. max(width, height)/2 - 1; a pixel with none that close stays Unknown.
    /// </summary>
    public static void PaintUnknownPixels(MapColorType[] pixels, int width, int height)
    {
        // Searches read this untouched copy, so filled pixels never feed later searches and the
        // result does not depend on scan order.
        MapColorType[] clone = new MapColorType[pixels.Length];
        Array.Copy(pixels, clone, pixels.Length);
        int maxDiff = Math.Max(width, height) / 2;
        for (int y = 0, index = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++, index++)
            {
                if (pixels[index] != MapColorType.Unknown)
                {
                    continue;
                }
                // On each ring, the left and right columns are scanned top to bottom first, then
                // the top and bottom rows left to right; the first hit wins and goto ends the
                // search. Example: width 8 and height 4 give radii 1 to 3. Near the border minX
                // and maxX are clamped, so the clamped column is scanned instead.
                for (int i = 1; i < maxDiff; i++)
                {
                    int minY = Math.Max(0, y - i);
                    int maxY = Math.Min(height - 1, y + i);
                    for (int _y = minY, yIndex = minY * width; _y <= maxY; _y++, yIndex += width)
                    {
                        int minX = Math.Max(0, x - i);
                        int maxX = Math.Min(width - 1, x + i);
                        if (clone[yIndex + minX] != MapColorType.Unknown)
                        {
                            pixels[index] = clone[yIndex + minX];
                            goto loop2;
                        }
                        if (clone[yIndex + maxX] != MapColorType.Unknown)
                        {
                            pixels[index] = clone[yIndex + maxX];
                            goto loop2;
                        }
                    }
                    {
                        int minX = Math.Max(0, x - i);
                        int maxX = Math.Min(width - 1, x + i);

                        int yMinIndex = minY * width + minX;
                        int yMaxIndex = maxY * width + minX;
                        for (int _x = minX; _x <= maxX; _x++, yMinIndex++, yMaxIndex++)
                        {
                            if (clone[yMinIndex] != MapColorType.Unknown)
                            {
                                pixels[index] = clone[yMinIndex];
                                goto loop2;
                            }
                            if (clone[yMaxIndex] != MapColorType.Unknown)
                            {
                                pixels[index] = clone[yMaxIndex];
                                goto loop2;
                            }
                        }
                    }
                }
            loop2:;
            }

        }
    }
    /// <summary>
    /// Keeps an OtherRoad pixel only when one of its eight neighbours satisfies
    /// MapColorTypeEx.IsOtherType, and sets every other interior pixel to None. It then overwrites
    /// the whole one-pixel border with (MapColorType)(byte)17.
    /// </summary>
    public void EdgeExtract(MapColorType[] pixels, int width, int height)
    {
        PaintUnknownPixels(pixels, width, height);
        // 上下左右端を違う色にしておく
        int beforeIndex = 0;
        int nowIndex = (height - 1) * width;
        for (int y = 1; y < height - 1; y++)
        {
            int yIndex = y * width;
            pixels[nowIndex] = pixels[yIndex];
            for (int x = 1; x < width - 1; x++)
            {
                int index = yIndex + x;
                pixels[nowIndex + x] = pixels[index];
                if (pixels[index] == MapColorType.OtherRoad)
                {
                    bool exist = MapColorTypeEx.IsOtherType(pixels[index + width - 1]) ||
                                 MapColorTypeEx.IsOtherType(pixels[index + width]) ||
                                 MapColorTypeEx.IsOtherType(pixels[index + width + 1]) ||
                                 MapColorTypeEx.IsOtherType(pixels[nowIndex + x - 1]) ||
                                 MapColorTypeEx.IsOtherType(pixels[index + 1]) ||
                                 MapColorTypeEx.IsOtherType(pixels[beforeIndex + x - 1]) ||
                                 MapColorTypeEx.IsOtherType(pixels[beforeIndex + x]) ||
                                 MapColorTypeEx.IsOtherType(pixels[beforeIndex + x + 1]);
                    if (!exist)
                    {
                        pixels[index] = MapColorType.None;
                    }

                }
                else
                {
                    pixels[index] = MapColorType.None;
                }
            }
            // Swap the roles. For y=1 the previous row is row 0 itself, read before it is reused.
            int tmp = beforeIndex;
            beforeIndex = nowIndex;
            nowIndex = tmp;
        }
        for (int x = 0; x < width; x++)
        {
            pixels[x] = pixels[pixels.Length - 1 - x] = (MapColorType)(byte)17;
        }
        for (int y = 0, index = 0; y < height; y++)
        {
            pixels[index] = pixels[index + width - 1] = (MapColorType)(byte)17;
            index += width;
        }
    }
    public List<int> FindCandidates(MapColorType[] pixels, int width, int height, int pixelInterval)
    {
        // Returns an empty list when the length is not a multiple of height; otherwise pixels is
        // changed in place.
        if (pixels.Length % height != 0)
        {
            //この状況ありえないから、バグってる
            return new List<int>();
        }
        this.EdgeExtract(pixels, width, height);
        List<int> candidates = new List<int>();
        // Scans interior pixels row by row. Each OtherRoad hit becomes a candidate and clears rows
        // y..y+pixelInterval and columns x±pixelInterval (clamped) to None, so later hits lie more
        // than pixelInterval away in x or in y. Example: pixelInterval 2 and a hit at (5,3) clear
        // rows 3–5, columns 3–7.
        for (int y = 1; y < height - 1; y++)
        {
            int nowYIndex = y * width;
            int downLoopEnd = Mathf.Min(height - 1, y + pixelInterval);
            for (int x = 1; x < width - 1; x++)
            {
                int nowIndex = nowYIndex + x;
                if (pixels[nowIndex] == MapColorType.OtherRoad)
                {
                    int leftLoopStart = Mathf.Max(0, x - pixelInterval);
                    int rightLoopEnd = Mathf.Min(width - 1, x + pixelInterval);
                    // 他の車線が処理されないように未処理レベルにする
                    for (int i = y, index = i * width; i <= downLoopEnd; i++, index += width)
                    {
                        for (int j = leftLoopStart; j <= rightLoopEnd; j++)
                        {
                            pixels[index + j] = MapColorType.None;
                        }
                    }
                    // 現在処理中の車線を処理するために、その他の車線にする;
                    pixels[nowIndex] = MapColorType.OtherRoad;
                    // Candidates are flat row-major indices into pixels.
                    candidates.Add(nowIndex);
                }
            }
        }
        return candidates;
    }

}
