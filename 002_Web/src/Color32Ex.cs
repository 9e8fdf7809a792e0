using UnityEngine;

public static class Color32Ex {
    public static readonly Color32 black_ = new Color32(0, 0, 0, 255);
    public static readonly Color32 white_ = new Color32(255, 255, 255, 255);
    public static readonly Color32 green_ = new Color32(0, 255, 0, 255);

    /// <summary>
    /// Same red, green and blue, each within tolerance; alpha is ignored.
    /// </summary>
    public static bool Equal24(Color32 a, Color32 b, int tolerance = 0) {
        return Mathf.Abs(a.r - b.r) <= tolerance && Mathf.Abs(a.g - b.g) <= tolerance && Mathf.Abs(a.b - b.b) <= tolerance;
    }

    /// <summary>
    /// A heat colour for value between min and max: blue at min, green halfway, red at max.
    /// </summary>
    public static Color32 Value2Color32(int value, int min, int max, byte alpha) {
        float t = Mathf.Clamp01((float)(value - min) / (max - min)) * 2f;
        var c = t < 1f ? Color.Lerp(Color.blue, Color.green, t) : Color.Lerp(Color.green, Color.red, t - 1f);
        Color32 ret = c;
        ret.a = alpha;
        return ret;
    }

    public static Color PutA(this Color self, float a) {
        return new Color(self.r, self.g, self.b, a);
    }
}
