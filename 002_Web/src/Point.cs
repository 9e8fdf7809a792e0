/*
 * Defines a small 2D point with value equality over any equatable coordinate type, plus int, float
 * and double helpers for Vector2 conversion, length, clamping and bounded neighbour enumeration.
 * The neighbour methods take offsets from ImageWorker's tables and drop any result outside the
 * given box.
 */
using System;
using System.Linq;
using UnityEngine;

public struct Point<T> where T : System.IEquatable<T>
{
    public T x_;
    public T y_;
    public Point(T x, T y)
    {
        x_ = x;
        y_ = y;
    }
    public override string ToString()
    {
        return string.Format("({0},{1})", x_, y_);
    }

    /// <summary>
    /// Compares through the IEquatable&lt;T&gt; constraint, so each coordinate uses its own Equals.
    /// </summary>
    public static bool operator ==(Point<T> lhs, Point<T> rhs)
    {
        return lhs.x_.Equals(rhs.x_) && lhs.y_.Equals(rhs.y_);
    }
    public static bool operator !=(Point<T> lhs, Point<T> rhs)
    {
        return false == (lhs == rhs);
    }
    public override int GetHashCode()
    {
        // Swapped points such as (1,2) and (2,1) share a hash; equality still tells them apart.
        return x_.GetHashCode() ^ y_.GetHashCode();
    }
    public override bool Equals(object obj)
    {
        if (obj is Point<T>)
        {
            return this == (Point<T>)obj;
        }
        return false;
    }
}

public static class PointEx
{
    public static readonly Point<int> intZero_ = new Point<int>(0, 0);
    public static Vector2 ToVector2(this Point<float> p) { return new Vector2(p.x_, p.y_); }
    public static Vector2 ToVector2(this Point<int> p) { return new Vector2(p.x_, p.y_); }
    public static Vector2 ToVector2(this Point<double> p) { return new Vector2((float)p.x_, (float)p.y_); }
    /// <summary>
    /// Computed in double, so large ints converted here do not overflow the way the int overload
    /// can.
    /// </summary>
    public static double SqrMagnitude(this Point<double> p) { return p.x_ * p.x_ + p.y_ * p.y_; }
    public static double Magnitude(this Point<double> p) { return Math.Sqrt(SqrMagnitude(p)); }

    public static int SqrMagnitude(this Point<int> p) { return p.x_ * p.x_ + p.y_ * p.y_; }
    public static float Magnitude(this Point<int> p) { return Mathf.Sqrt(SqrMagnitude(p)); }
    /// <summary>
    /// The casts truncate toward zero, so (-1.7, 2.9) becomes (-1, 2).
    /// </summary>
    public static Point<int> Vector2PointInt(Vector2 v) { return new Point<int>((int)v.x, (int)v.y); }



    /// <summary>
    /// Bounds are min inclusive and max exclusive. A start point outside the box yields nothing.
    /// Results are produced lazily, one per in-range offset pair in the four-entry tables.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Point<int>> Neighbor4(this Point<int> p, Point<int> min, Point<int> max)
    {
        Func<int, int, bool> outOfRange = (x, y) => x < min.x_ || x >= max.x_ || y < min.y_ || y >= max.y_;
        if (outOfRange(p.x_, p.y_)) yield break;
        foreach (int i in Enumerable.Range(0, 4))
        {
            var x = ImageWorker.dx4_[i] + p.x_;
            var y = ImageWorker.dy4_[i] + p.y_;
            if (outOfRange(x, y)) continue;
            yield return new Point<int>(x, y);
        }
    }
    /// <summary>
    /// Same rules as Neighbor4, but it walks the eight-entry offset tables.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Point<int>> Neighbor8(this Point<int> p, Point<int> min, Point<int> max)
    {
        Func<int, int, bool> outOfRange = (x, y) => x < min.x_ || x >= max.x_ || y < min.y_ || y >= max.y_;
        if (outOfRange(p.x_, p.y_)) yield break;
        foreach (int i in Enumerable.Range(0, 8))
        {
            var x = ImageWorker.dx8_[i] + p.x_;
            var y = ImageWorker.dy8_[i] + p.y_;
            if (outOfRange(x, y)) continue;
            yield return new Point<int>(x, y);
        }
    }

    /// <summary>
    /// Each component clamped to min..max.
    /// </summary>
    public static Point<int> Clamp(this Point<int> p, int min, int max) { return new Point<int>(Mathf.Clamp(p.x_, min, max), Mathf.Clamp(p.y_, min, max)); }
}
