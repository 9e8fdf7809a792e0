/*
 * Clears edge pixels around an accepted point of a bit-packed image shared with PictureWorkLong,
 * over pixelInterval + 1 columns to each side and a run of rows stepping up or down the array.
 * SetY and SetX must set the current row and word before each Filter2Top call.
 */
using UnityEngine;

public class PictureWorkLongFilter
{
    public enum FilterDirection
    {
        Bot2Top, Top2Bot
    }

    readonly int pixelIntervalForFilter_;
    readonly int modPixelIntervalForFilter_;

    readonly ulong[] xFilters_;

    readonly ulong[] bits_;
    readonly int arrayWidth_;

    readonly int offsetIndex_;

    int x_;
    int index_;
    int verticalFilterLen_;

    public PictureWorkLongFilter(ulong[] bits, int width, int height, int pixelInterval, FilterDirection direction)
    {
        // Window half-width, at least 2; e.g. interval 3 gives 4, and three mask words below.
        pixelIntervalForFilter_ = Mathf.Max(1, pixelInterval) + 1;
        modPixelIntervalForFilter_ = pixelIntervalForFilter_ % 64;
        xFilters_ = new ulong[2 * Mathf.CeilToInt(pixelIntervalForFilter_ / (float)64) + 1];

        bits_ = bits;
        arrayWidth_ = bits_.Length / height;

        // Row step for the vertical sweep: forward through the array for Bot2Top, backward for
        // Top2Bot.
        offsetIndex_ = direction == FilterDirection.Bot2Top ? arrayWidth_ : -arrayWidth_;
    }

    
    public void SetX(int x, int index)
    {
        x_ = x;
        index_ = index;
    }

    /// <summary>
    /// Counts rows beyond the current one; e.g. y 10 with border 13 gives 3, so rows 10 to 13 are
    /// filtered.
    /// </summary>
    public void SetY(int y, int borderPixelY)
    {
        // verticalline -> horizontalline
        verticalFilterLen_ = Mathf.Abs((borderPixelY) - y);
    }

    public void Filter2Top(int b)
    {
        var leftV = (x_ << 6) + b - pixelIntervalForFilter_;
        var leftI = Mathf.Max(0, leftV) >> 6;

        var rightV = (x_ << 6) + b + pixelIntervalForFilter_;
        var rightI  = Mathf.Min(arrayWidth_ - 1, rightV >> 6);

        var filterLen = rightI - leftI + 1;

        if (leftV > 0)
        {
            xFilters_[0] = Int64Ex.LowPass((b - modPixelIntervalForFilter_ + 64) & 63);
        }

        if (rightV < (arrayWidth_ << 6))
        {
            xFilters_[filterLen - 1] = Int64Ex.HighPass((b + pixelIntervalForFilter_) & 63);
        }

        // Set last so it wins when the window lies in one word; e.g. x_ 1, b 10 and half-width 4
        // give a single word whose mask combines HighPass(14) and LowPass(6).
        xFilters_[x_ - leftI] =  Int64Ex.HighPass(b + pixelIntervalForFilter_) | Int64Ex.LowPass(b - pixelIntervalForFilter_);

        // Mask entries between the end words stay 0, so whole words inside the window are cleared.
        for (int y = 0, filterIndex = index_ - x_ ; y <= verticalFilterLen_; ++y, filterIndex += offsetIndex_)
        {
            for (var x = leftI; x <= rightI; ++x)
            {
                bits_[filterIndex + x] &= xFilters_[x - leftI];
            }
        }

        // Resetting the used entries keeps the mask array zeroed for the next call.
        xFilters_[0] = xFilters_[filterLen - 1] = xFilters_[x_ - leftI] = 0;
        // Restores the accepted pixel, which the sweep may have cleared.
        bits_[index_] |= 1ul << b;
    }
    
}
