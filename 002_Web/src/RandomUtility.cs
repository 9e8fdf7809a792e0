using System;
using UnityEngine;

/// <summary>
/// Random draws on the engine's generator; the ThreadSafe ones use ThreadSafeRandom and may run
/// off the main thread (e.g. inside Observable.Start).
/// </summary>
public static class RandomUtility {
    /// <summary>
    /// min inclusive, max exclusive.
    /// </summary>
    public static int Range(int min, int max) {
        return UnityEngine.Random.Range(min, max);
    }

    public static float Range(float min, float max) {
        return UnityEngine.Random.Range(min, max);
    }

    public static Vector2 RangeVector(float min, float max) {
        return new Vector2(Range(min, max), Range(min, max));
    }

    /// <summary>
    /// True with the given chance in percent.
    /// </summary>
    public static bool CoinToss(int successRatePercent) {
        return Range(0, 100) < successRatePercent;
    }

    public static bool CoinToss(float successRatePercent) {
        return Range(0f, 100f) < successRatePercent;
    }

    /// <summary>
    /// An index drawn with chance in proportion to its weight.
    /// </summary>
    public static int DiceToss(int[] weights) {
        return Dice(Range(0, Sum(weights)), weights);
    }

    public static Location RandomLocation(Location min, Location max) {
        return new Location(min.latitude_ + (max.latitude_ - min.latitude_) * Range(0f, 1f), min.longitude_ + (max.longitude_ - min.longitude_) * Range(0f, 1f));
    }

    public static int ThreadSafeRange(int min, int max) {
        return ThreadSafeRandom.Next(min, max);
    }

    public static float ThreadSafeRange(float min, float max) {
        return min + (float)ThreadSafeRandom.NextDouble() * (max - min);
    }

    public static Vector2 ThreadSafeRangeVector(float min, float max) {
        return new Vector2(ThreadSafeRange(min, max), ThreadSafeRange(min, max));
    }

    public static int ThreadSafeDiceToss(int[] weights) {
        return Dice(ThreadSafeRange(0, Sum(weights)), weights);
    }

    /// <summary>
    /// count draws: how many fell on each index.
    /// </summary>
    public static int[] ThreadSafeDiceToss(int count, int[] weights) {
        var ret = new int[weights.Length];
        for (int i = 0; i < count; i++) {
            ret[ThreadSafeDiceToss(weights)]++;
        }
        return ret;
    }

    public static Location ThreadSafeRandomLocation(Location min, Location max) {
        double lat = ThreadSafeRandom.NextDouble(), lon = ThreadSafeRandom.NextDouble();
        return new Location(min.latitude_ + (max.latitude_ - min.latitude_) * lat, min.longitude_ + (max.longitude_ - min.longitude_) * lon);
    }

    static int Sum(int[] weights) {
        int sum = 0;
        foreach (var w in weights) sum += w;
        return sum;
    }

    static int Dice(int roll, int[] weights) {
        for (int i = 0; i < weights.Length; i++) {
            roll -= weights[i];
            if (roll < 0) return i;
        }
        return weights.Length - 1;
    }
}
