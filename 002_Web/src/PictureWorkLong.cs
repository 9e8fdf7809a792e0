/*
 * Finds the outline pixels of a bit-packed binary image and picks sample points along them. Each
 * row takes bits.Length / height ulong words; bit i of word x is pixel column x * 64 + i, and
 * padding bits past width sit in the row's last word. FindCandidates and FindCandidatesBothSide
 * thin the image in place to its edges. They then return flat indices y * width + column: either
 * every edge pixel, or pixels spaced by pixelInterval, with PictureWorkLongFilter clearing nearby
 * edge pixels after each pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class PictureWorkLong
{
    /// <summary>
    /// Keeps a set pixel of c only if at least one of its eight neighbours is unset; the shift
    /// helpers line up each side and diagonal neighbour with c, taking the crossing bit from the
    /// adjacent word. E.g. in a filled 3 by 3 square only the middle pixel has every neighbour set,
    /// so the eight border pixels remain.
    /// </summary>
    static ulong Neighbor(ulong lt, ulong t, ulong rt, ulong l, ulong c, ulong r, ulong lb, ulong b, ulong rb)
    {
        var top   = c.LeftShift(r);
        var less  = c.RightShift(l);
        var rt_   = t.LeftShift(rt);
        var lt_   = t.RightShift(lt);
        var rb_   = b.LeftShift(rb);
        var lb_   = b.RightShift(lb);

        return c & ((c ^ t) | (c ^ b) | (c ^ top) | (c ^ rt_) | (c ^ rb_) | (c ^ lt_) | (c ^ lb_) | (c ^ less));
    }


	public static void EdgeExtract(ulong[] bits, int width, int height)
	{
        var arrayWidth = bits.Length / height;
        // E.g. width 100 with two words per row gives 28 padding bits and a border shift of 36, so
        // the last word holds pixels 64 to 99 in its low 36 bits.
        var remainAreaWidth = bits.Length * 64 / height - width;
        var remainAreaBorderShift = 64 - remainAreaWidth;

        // top
        var bufPt = 0;  // use row

        foreach (var y in Enumerable.Range(1, height - 2))
        {
            var pt = y * arrayWidth;
            var prePt = (bufPt == 0) ? bits.Length - arrayWidth : 0;

            foreach (var i in Enumerable.Range(0, arrayWidth))
            {
                // Saves this row before it is overwritten, so the next row can read its original.
                bits[prePt + i] = bits[pt + i];
            }

            ulong l = bits[pt];

            // Neighbours left of the image are passed as all set, so the image's left border does
            // not count as an edge.
            bits[pt] = Neighbor(ulong.MaxValue, bits[pt + arrayWidth], bits[pt + arrayWidth + 1],
                                ulong.MaxValue, bits[pt],              bits[pt + 1],
                                ulong.MaxValue, bits[bufPt],           bits[bufPt + 1]);

            foreach(var x in Enumerable.Range(1, arrayWidth - 2))
            {
                var fooPt = pt + x;

                var bar = bits[fooPt];
                bits[fooPt] = Neighbor(bits[fooPt + arrayWidth - 1], bits[fooPt + arrayWidth], bits[fooPt + arrayWidth + 1],
                                       l,                            bar,                      bits[fooPt + 1],
                                       bits[bufPt + x - 1],          bits[bufPt + x],          bits[bufPt + x + 1]);

                l = bar;
            }

            pt = pt + arrayWidth - 1;
            // Padding bits past width are masked off, and neighbours beyond the row end are passed
            // as all set.
            var mask = remainAreaBorderShift == 64 ? ulong.MaxValue : ((1ul << remainAreaBorderShift) - 1);
            bits[pt] = Neighbor(bits[pt + arrayWidth - 1], bits[pt + arrayWidth] & mask, ulong.MaxValue,
                                l,                         bits[pt] & mask,          ulong.MaxValue,
                                bits[bufPt + arrayWidth - 2], bits[bufPt + arrayWidth - 1] & mask, ulong.MaxValue);

            bufPt = prePt;

        }

        // The first and last rows held scratch copies, so both are cleared and never yield
        // candidates.
        foreach (var x in Enumerable.Range(0, arrayWidth))
        {
            bits[x] = bits[bits.Length - 1 - x] = 0;
        }

	}

    static List<int> FindCandidatesNoInterval(ulong[] bits, int width, int height)
    {
        var candidates = new List<int>();
        var arrayWidth = bits.Length / height;
        var remainAreaBorderShift = 64 - (arrayWidth * 64 - width);

        for (var y = 1; y < height - 1; ++y)
        {
            var pt = y * arrayWidth;
            var idx = y * width;
            
            for (var x = 0; x < arrayWidth; ++x)
            {
                var pt2 = pt + x;
                var idx2 = idx + (x << 6);
                var borderShift = (x == arrayWidth - 1) ? remainAreaBorderShift : 64;

                // Scanning starts at the lowest set bit; a word with no set bit below the border
                // shift is skipped.
                var b = Int64Ex.Ntz(bits[pt2]);
                if (b >= borderShift)
                    continue;

                for (var i = b; i < borderShift; ++i)
                {
                    if ((long)(bits[pt2] & (1ul << i)) == 0)
                        continue;

                    candidates.Add(idx2 + i);
                }
            }
        }

        return candidates;
    }


	public static List<int> FindCandidates(ulong[] bits, int width, int height, int pixelInterval, bool left2right = true)
	{
        // Rows must be a whole number of words; otherwise an empty list is returned and bits are
        // left untouched.
        if (bits.Length % height != 0)
        {
            return new List<int>();
        }

        EdgeExtract(bits, width, height);

        // An interval of 0 returns every edge pixel on rows 1 to height - 2.
        if (pixelInterval == 0)
        {
            return FindCandidatesNoInterval(bits, width, height);
        }

        return left2right 
            ? FindCandidatesLBOrigin(bits, width, height, pixelInterval)
            : FindCandidatesRTOrigin(bits, width, height, pixelInterval);
	}

    public static List<int> FindCandidatesBothSide(ulong[] bits, int width, int height, int pixelInterval)
    {
        if (bits.Length % height != 0)
        {
            return new List<int>();
        }

        EdgeExtract(bits, width, height);

        if (pixelInterval == 0)
        {
            return FindCandidatesNoInterval(bits, width, height);
        }

        // Both passes clear pixels in the array they scan, so the right-top pass gets its own copy
        // of the edge image.
        var tmpBits = new ulong[bits.Length];
        bits.CopyTo(tmpBits, 0);

        var candidates = FindCandidatesLBOrigin(bits, width, height, pixelInterval);
        candidates.AddRange(FindCandidatesRTOrigin(tmpBits, width, height, pixelInterval));

        var random = new System.Random();

        // Fisher-Yates shuffle, which makes it random which of two nearby candidates survives
        // below.
        var n = candidates.Count;
        while (n > 1)
        {
            n--;
            var k = random.Next(n + 1);
            
            var value = candidates[k];
            candidates[k] = candidates[n];
            candidates[n] = value;
        }

        for (int i = 0; i < candidates.Count; i++)
        {
            var pt = ImageWorker.Index2Point(candidates[i], width);

            var j = i + 1;
            while (j < candidates.Count)
            {
                var pt2 = ImageWorker.Index2Point(candidates[j], width);

                var gapX = pt.x_ - pt2.x_;
                var gapY = pt.y_ - pt2.y_;
                
                // Drops later candidates closer than pixelInterval on both axes; e.g. with an
                // interval of 4, (13, 7) falls to (10, 10) since both gaps are 3, while (14, 10)
                // stays.
                if (gapX > -pixelInterval && gapX < pixelInterval && gapY > -pixelInterval && gapY < pixelInterval)
                {
                    candidates.RemoveAt(j);
                    continue;
                }

                ++j;
            }
        }

        return candidates;
    }

    public static List<int> FindCandidatesLBOrigin(ulong[] bits, int width, int height, int pixelInterval)
    {
        var candidates = new List<int>();

        var arrayWidth = bits.Length / height;
        var remainAreaBorderShift = 64 - (arrayWidth * 64 - width);

        var pixelFilter2Bot = new PictureWorkLongFilter(bits, width, height, pixelInterval, PictureWorkLongFilter.FilterDirection.Bot2Top);

        for (var y = 1; y < height - 1; ++y)
        {
            var pt = y * arrayWidth;
            var idx = y * width;

            // Filtering reaches from this row up to pixelInterval rows further on, capped at the
            // last row.
            pixelFilter2Bot.SetY(y, UnityEngine.Mathf.Min(height - 1, y + pixelInterval));

            for (var x = 0; x < arrayWidth; ++x)
            {
                var pt2 = pt + x;
                var idx2 = idx + (x << 6);

                var borderShift = (x == arrayWidth - 1) ? remainAreaBorderShift : 64;

                var b = Int64Ex.Ntz(bits[pt2]);

                if (b >= borderShift)
                    continue;

                pixelFilter2Bot.SetX(x, pt2);

                for (var i = b; i < borderShift; ++i)
                {
                    if ((long)(bits[pt2] & (1ul << i)) == 0)
                        continue;

                    // Clears edge pixels near the pick in this row and the following rows, so
                    // later scans skip them, then restores the pick itself.
                    pixelFilter2Bot.Filter2Top(i);

                    candidates.Add(idx2 + i);
                    // With the loop's ++i, the next tested bit is pixelInterval + 1 further on;
                    // e.g. with interval 3, a pick at bit 5 resumes the scan at bit 9.
                    i += pixelInterval;
                }
            }
        }

        return candidates;
    }


    public static List<int> FindCandidatesRTOrigin(ulong[] bits, int width, int height, int pixelInterval)
    {
        var candidates = new List<int>();

        var arrayWidth = bits.Length / height;
        var remainAreaBorderShift = 64 - (arrayWidth * 64 - width);

        var pixelFilter2Top = new PictureWorkLongFilter(bits, width, height, pixelInterval, PictureWorkLongFilter.FilterDirection.Top2Bot);

        // Mirrors the left-bottom pass: rows run from height - 2 downward, words right to left and
        // bits high to low, with filtering toward lower rows.
        for (var y = height - 2; y > 0; --y)
        {
            var pt = y * arrayWidth;
            var idx = y * width;

            pixelFilter2Top.SetY(y, UnityEngine.Mathf.Max(0, y - pixelInterval));

            for (var x = arrayWidth - 1; x >= 0; --x)
            {
                var pt2 = pt + x;
                var idx2 = idx + (x << 6);

                var borderShift = (x == arrayWidth - 1) ? remainAreaBorderShift : 64;

                // Starts at the highest set bit, or at the last pixel bit when a padding bit is
                // set, so padding bits are never tested.
                var b = UnityEngine.Mathf.Min(borderShift, 64 - Int64Ex.Nlz(bits[pt2]));

                if (b <= 0)
                    continue;

                pixelFilter2Top.SetX(x, pt2);

                for (var i = b - 1; i >= 0; --i)
                {
                    if ((long)(bits[pt2] & (1ul << i)) == 0)
                        continue;

                    pixelFilter2Top.Filter2Top(i);

                    candidates.Add(idx2 + i);
                    // With --i, the next tested bit is pixelInterval + 1 lower.
                    i -= pixelInterval;
                }

            }
        }

        return candidates;
    }
}
