/*
 * Pseudo-random generator with four 32-bit state words using the xorshift step. A seed is spread
 * into the four words by a multiply-and-xor recurrence. The default constructor seeds from a GUID
 * hash mixed with the tick count. Integer, float, vector, percentage and weighted draws all reduce
 * Next() by modulo.
 */
using System;
using System.Linq;
using UnityEngine;

public class XorShift
{
    private uint x_;
    private uint y_;
    private uint z_;
    private uint w_;

    public XorShift(uint seed)
    {
        SetSeed(seed);
    }

    public XorShift() : this((uint)Mathf.Abs(Guid.NewGuid().GetHashCode() ^ Environment.TickCount)) { }

    public void SetSeed(uint seed)
    {
        uint[] init = new uint[4];
        for (uint i = 0; i < init.Length; i++)
        {
            // Each word depends on the previous one plus its index, so even seed 0 gives four
            // non-zero words.
            seed = 1812433253U * (seed ^ (seed >> 30)) + (i + 1);
            init[i] = seed;
        }
        x_ = init[0];
        y_ = init[1];
        z_ = init[2];
        w_ = init[3];
    }

    private uint Next()
    {
        uint t = (x_ ^ (x_ << 11));
        x_ = y_;
        y_ = z_;
        z_ = w_;
        w_ = (w_ ^ (w_ >> 19)) ^ (t ^ (t >> 8));
        return w_;
    }

    public int NextInt(int max)
    {
        // max is inclusive, and widening to long keeps max + 1 from overflowing at int.MaxValue.
        // Example: max 5 gives Next() % 6, which is 0 to 5.
        return (int)(Next() % (max + 1L));
    }

    public float NextFloat(float max)
    {
        // 65535 even steps give a result from 0 up to just below max for a positive max.
        return (Next() % 65535) / 65535f * max;
    }

    public int Range(int min, int max)
    {
        // max is exclusive here. Example: Range(0, 100) calls NextInt(99) and returns 0 to 99,
        // while equal bounds return min.
        return max == min ? min : NextInt(max - min - 1) + min;
    }

    public float Range(float min, float max)
    {
        return NextFloat(max - min) + min;
    }

    public Vector2 RangeVector(float min, float max)
    {
        var x = Range(min, max);
        var y = Range(min, max);

        return new Vector2(x, y);
    }
    
    /// <summary>
    /// %単位での成功率からの判定.
    /// </summary>
    /// <returns>成功判定.</returns>
    /// <param name="successRatePercent">コイントス成功率.</param>
    public bool CoinToss(int successRatePercent)
    {
        // Range(0, 100) gives 0 to 99, so a rate of 30 succeeds on 30 of 100 values.
        return Range(0, 100) < successRatePercent;
    }

    /// <summary>
    /// %単位での成功率からの判定.
    /// </summary>
    /// <returns>成功判定.</returns>
    /// <param name="successRatePercent">コイントス成功率.</param>
    public bool CoinToss(float successRatePercent)
    {
        // The float range never quite reaches 100, so a rate at 100 returns true without a draw.
        if (successRatePercent > (100f - Mathf.Epsilon))
            return true;

        return Range(0f, 100f) < successRatePercent;
    }

    /// <summary>
    /// 重み付け抽選.
    /// </summary>
    /// <returns>抽選結果の配列のインデックス</returns>
    /// <param name="weights">重み情報.</param>
    public int DiceToss(params int[] weights)
    {
        // Example: weights [1, 3] sum to 4 and the draw is 0 to 3. A draw of 0 gives index 0, and
        // 1 to 3 give index 1.
        var totalWeight = Range(0, weights.Sum());
        var total = 0;
        foreach (var e in weights.Select((v, i) => new { v, i }))
        {
            total += e.v;
            if (total > totalWeight)
                return e.i;
        }

        // Reached only when the running total never exceeds the draw, for example when all weights
        // are zero.
        return weights.Length - 1;
    }
}
