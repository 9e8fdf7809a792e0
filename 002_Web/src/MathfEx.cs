using UnityEngine;

public static class MathfEx {
    public static int Min(int a, int b, int c, int d) {
        return Mathf.Min(Mathf.Min(a, b), Mathf.Min(c, d));
    }

    public static int Max(int a, int b, int c, int d) {
        return Mathf.Max(Mathf.Max(a, b), Mathf.Max(c, d));
    }

    public static Vector2 Min(Vector2 a, Vector2 b) {
        return new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
    }

    public static Vector2 Max(Vector2 a, Vector2 b) {
        return new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
    }

    /// <summary>
    /// Component by component, t unclamped.
    /// </summary>
    public static Vector2 Lerp(Vector2 a, Vector2 b, Vector2 t) {
        return a + Vector2.Scale(b - a, t);
    }

    public static Location Lerp(Location a, Location b, float t) {
        t = Mathf.Clamp01(t);
        return new Location(a.latitude_ + (b.latitude_ - a.latitude_) * t, a.longitude_ + (b.longitude_ - a.longitude_) * t);
    }

    /// <summary>
    /// Where value lies between min and max, clamped to 0..1.
    /// </summary>
    public static float NormalizedClamp(float value, float min, float max) {
        return Mathf.Clamp01((value - min) / (max - min));
    }

    /// <summary>
    /// The number of decimal digits: 0 and 9 have 1, 10 has 2.
    /// </summary>
    public static int GetDigit(long value) {
        int digit = 1;
        for (value = value < 0 ? -value : value; value >= 10; value /= 10) digit++;
        return digit;
    }
}
