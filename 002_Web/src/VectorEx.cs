using UnityEngine;

public static class VectorEx {
    /// <summary>
    /// The unit vector at the angle, counterclockwise from +x.
    /// </summary>
    public static Vector2 Rad2Vector(float rad) {
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    public static Vector2 Deg2Vector(float deg) {
        return Rad2Vector(deg * Mathf.Deg2Rad);
    }

    public static Vector2 Polar2Cart(float deg, float radius) {
        return Deg2Vector(deg) * radius;
    }

    /// <summary>
    /// Components cut toward zero.
    /// </summary>
    public static Point<int> ToPoint(this Vector2 self) {
        return new Point<int>((int)self.x, (int)self.y);
    }

    public static Point<double> ToPointd(this Vector2 self) {
        return new Point<double>(self.x, self.y);
    }

    public static float Min(Vector2 v) {
        return Mathf.Min(v.x, v.y);
    }

    public static float Ave(this Vector2 self) {
        return (self.x + self.y) / 2f;
    }

    public static Vector3 PutZ(this Vector3 self, float z) {
        return new Vector3(self.x, self.y, z);
    }

    public static Vector2 PutY(this Vector2 self, float y) {
        return new Vector2(self.x, y);
    }

    /// <summary>
    /// Divides component by component.
    /// </summary>
    public static Vector2 ScaleRev(this Vector2 self, Vector2 divisor) {
        return new Vector2(self.x / divisor.x, self.y / divisor.y);
    }

    /// <summary>
    /// Turned counterclockwise by the angle in degrees.
    /// </summary>
    public static Vector2 Rotate(this Vector2 self, float deg) {
        float rad = deg * Mathf.Deg2Rad, cos = Mathf.Cos(rad), sin = Mathf.Sin(rad);
        return new Vector2(self.x * cos - self.y * sin, self.x * sin + self.y * cos);
    }
}
