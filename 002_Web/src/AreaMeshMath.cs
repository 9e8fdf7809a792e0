/*
 * Holds the numeric rules that tie three forms of a grid cell together: a location in degrees, an
 * integer grid coordinate counted from latitude 0 and longitude 100, and a packed mesh code
 * number. Orders are 1-based, while every table is indexed by order minus 1. The per-order tables
 * are built once in the constructor of the singleton instance and read by the static accessors, so
 * every conversion goes through that instance. Location to code passes through the coordinate
 * form, and code to location goes back the same way, yielding the lower corner of the cell.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 数学的なAreaMesh関連の処理を定義したクラス
/// </summary>
public class AreaMeshMath : Singleton<AreaMeshMath>
{
    /// <summary>
    /// 無効な位置情報。(-100, -100)
    /// </summary>
    static public readonly Location null_ = new Location(-100, -100);

    /// <summary>
    /// 原点となる位置情報
    /// </summary>
    static public Location LocationOrigin
        => new Location(0, 100);

    /// <summary>
    /// split 数。分割数。要素数はオーダー数。
    /// </summary>
    static readonly int[] splitNum_ = { 100, 8, 10, 50 };

    /// <summary>
    /// Cell size in degrees for each order, with x for longitude and y for latitude.
    /// </summary>
    Point<double>[] splitCoef_;
    Point<double>[] splitCoefRev_;
    /// <summary>
    /// Total number of digits in a code at each order, summed over all coarser orders.
    /// </summary>
    int[] meshDigit_;
    long[] pow10Table_;
    int[] meshPow10Part_;
    int[] meshPow10PartHalf_;


    public AreaMeshMath()
    {
        splitCoef_ = new Point<double>[OrderNum];
        splitCoefRev_ = new Point<double>[OrderNum];
        meshDigit_ = new int[OrderNum];
        meshPow10PartHalf_ = new int[OrderNum];
        meshPow10Part_ = new int[OrderNum];

        foreach (var i in Enumerable.Range(0, OrderNum))
        {
            // Order 1 cells are 1 degree of longitude by 2/3 degree of latitude. Each finer order
            // divides both by its split, giving 1/8 by 1/12, then 1/80 by 1/120, then 1/4000 by
            // 1/6000.
            splitCoef_[i] = i == 0
                ? new Point<double>(1.0, 2.0 / 3.0)
                : new Point<double>(splitCoef_[i - 1].x_ / splitNum_[i], splitCoef_[i - 1].y_ / splitNum_[i]);
            splitCoefRev_[i] = new Point<double>(1.0 / splitCoef_[i].x_, 1.0 / splitCoef_[i].y_);

            // Each order adds two digit groups wide enough to hold split minus 1, one for x and
            // one for y. meshPow10PartHalf_ is the base of one group and meshPow10Part_ is the
            // base of both together.
            var digit = MathfEx.GetDigit(GetSplitNum(i) - 1);
            meshDigit_[i] = digit * 2 + (i == 0 ? 0 : meshDigit_[i - 1]);
            meshPow10Part_[i] = (int)Math.Pow(10, digit * 2);
            meshPow10PartHalf_[i] = (int)Math.Pow(10, digit);
        }

        // Pow10 looks up this table, so an exponent past its end throws instead of computing a
        // power.
        pow10Table_ = Enumerable.Range(0, meshDigit_.Max() + 1 + 5)
            .Select(i => (long)Math.Pow(10, i))
            .ToArray();
    }


    /// <summary>
    /// 指定されたオーダーの分割数
    /// </summary>
    public static int GetSplitNum(int index) => splitNum_[index];

    /// <summary>
    /// オーダー数
    /// </summary>
    /// <value>The order.</value>
    public static int OrderNum => splitNum_.Length;

    /// <summary>
    /// 指定されたオーダーの座標変換用分割係数
    /// </summary>
    public static Point<double> GetSplitCoef(int index)
        => Singleton<AreaMeshMath>.Instance.splitCoef_[index];

    /// <summary>
    /// 指定されたオーダーの座標変換用逆分割係数
    /// </summary>
    public static Point<double> GetSplitCoefRev(int index)
        => Singleton<AreaMeshMath>.Instance.splitCoefRev_[index];

    /// <summary>
    /// 指定されたオーダーの桁数
    /// </summary>
    public static int GetMeshDigit(int index)
        => Singleton<AreaMeshMath>.Instance.meshDigit_[index];

    /// <summary>
    /// 10のべき乗
    /// </summary>
    public static long Pow10(int d)
        => Singleton<AreaMeshMath>.Instance.pow10Table_[d];

    /// <summary>
    /// 指定されたオーダーのメッシュ座標をメッシュ番号にしたとき出現する座標の足す係数
    /// </summary>
    public static int GetMeshPow10Part(int index)
        => Singleton<AreaMeshMath>.Instance.meshPow10Part_[index];

    /// <summary>
    /// 指定されたオーダーのメッシュ座標をメッシュ番号にしたとき出現する座標の足す係数半分
    /// </summary>
    public static int GetMeshPow10PartHalf(int index)
        => Singleton<AreaMeshMath>.Instance.meshPow10PartHalf_[index];


    /// <summary>
    /// 指定されたコードを指定されたオーダーに変更したメッシュコード
    /// </summary>
    public static long ChangeMeshOrder(long meshCode, int order)
    {
        if (!IsValidMeshCode(meshCode))
            return -1;

        // Each order occupies the low end of the number. Padding with zeros at the finer levels
        // therefore names the lowest child cell, and cutting digits names the containing cell.
        var currentDigit = MathfEx.GetDigit(meshCode);
        var digitTo = GetMeshDigit(order - 1);

        if (currentDigit < digitTo)
            return meshCode * Pow10(digitTo - currentDigit);

        if (digitTo < currentDigit)
            return meshCode / Pow10(currentDigit - digitTo);

        return meshCode;
    }

    /// <summary>
    /// 位置情報を指定オーダーの AreaMesh の座標に変換したものを取得する
    /// </summary>
    /// <returns>The points.</returns>
    public static Point<int> Location2Coordinate(Location loc, int order)
    {
        // The cast truncates toward zero, which is the floor for points north of latitude 0 and
        // east of longitude 100.
        var p = dLocation2Coordinate(loc, order);
        return new Point<int>((int)p.x_, (int)p.y_);
    }

    /// <summary>
    /// 位置情報を指定オーダーの AreaMesh の座標に、double型で正確に変換したものを取得する
    /// </summary>
    public static Point<double> dLocation2Coordinate(Location loc, int order)
    {
        if (!IsValidMeshOrder(order))
            return new Point<double>(-1, -1);

        // Subtracting the origin and multiplying by the inverse cell size gives the position in
        // cells, with longitude on x and latitude on y.
        var revLoc = loc - LocationOrigin;
        var revCoef = GetSplitCoefRev(order - 1);
        var yCoef = revLoc.latitude_ * revCoef.y_;
        var xCoef = revLoc.longitude_ * revCoef.x_;

        return new Point<double>(xCoef, yCoef);
    }

    /// <summary>
    /// 位置情報を指定オーダーの AreaMesh の座標から変換したものを取得する。
    /// </summary>
    public static Location Coordinate2Location(Point<double> p, int order)
    {
        if (!IsValidMeshOrder(order))
            return Location.null_;

        var coef = GetSplitCoef(order - 1);
        var xCor = p.x_ * coef.x_;
        var yCor = p.y_ * coef.y_;

        // When p is an integer coordinate, the result is the lower corner of that cell.
        return new Location(yCor, xCor) + LocationOrigin;
    }

    public static Location Coordinate2Location(Point<int> p, int order)
        => Coordinate2Location(new Point<double>(p.x_, p.y_), order);

    public static Location Coordinate2Location(Vector2 p, int order)
        => Coordinate2Location(p.ToPointd(), order);


    /// <summary>
    /// AreaMeshオーダー座標(x, y)を引数に、meshCode ベースの AreaMesh である
    /// meshCodeNumber を取得する
    /// </summary>
    public static long Coordinate2MeshCodeNumber(Point<int> p, int order)
        => Coordinate2MeshCodeNumber(p.x_, p.y_, order);

    public static long Coordinate2MeshCodeNumber(int x, int y, int order)
    {
        if (!IsValidMeshOrder(order))
            return -1;

        long meshCodeNumber = 0;
        long digitMul = 1;

        // Works from the finest order outward. The remainders of x and y by that order's split are
        // packed as x + y * half and shifted past all the finer orders already written. For order
        // 2 with x = 318 and y = 429, it first packs 6 + 5 * half(1), then 39 + 53 * half(0) above
        // it. At order 1 the quotients by 100 are dropped.
        for (int i = order - 1; i >= 0; i--)
        {
            int split = GetSplitNum(i);

            int revx;
            x = Math.DivRem(x, split, out revx);
            int revy;
            y = Math.DivRem(y, split, out revy);

            meshCodeNumber += digitMul * (revx + revy * GetMeshPow10PartHalf(i));
            digitMul *= GetMeshPow10Part(i);
        }
        return meshCodeNumber;
    }


    /// <summary>
    /// meshCode ベースの AreaMesh である meshCodeNumber で指定される 
    /// AreaMesh の座標を取得する
    /// </summary>
    public static Point<int> MeshCode2Coordinate(long meshCode, int order)
    {
        // Normalising first lets a code of any order be read with this order's digit layout.
        meshCode = ChangeMeshOrder(meshCode, order);

        var pos = new Point<int>(0, 0);
        long digitMul = 1;

        // Reverses the packing from the finest order: x is the low group and y the group above it.
        // Each is scaled by the product of the finer splits, so the example above decodes back to
        // (318, 429).
        for (int i = order - 1; i >= 0; i--)
        {
            int digitOffset = GetMeshPow10PartHalf(i);
            pos.x_ += (int)(digitMul * (meshCode % digitOffset));
            pos.y_ += (int)(digitMul * ((meshCode / digitOffset) % digitOffset));

            meshCode /= GetMeshPow10Part(i);
            digitMul *= GetSplitNum(i);
        }

        return pos;
    }

    /// <summary>
    /// "AreaMesh" の座標を取得する
    /// </summary>
    public static Point<int> MeshCode2Coordinate(AreaMesh mesh)
        => MeshCode2Coordinate(mesh.MeshCode, mesh.MeshOrder);


    /// <summary>
    /// 与えられた AreaMesh コードから位置情報を算出する。
    /// XとYで割合が異なるため、厳密でない。
    /// </summary>
    /// <param name="meshCode">meshCode ベース</param>
    /// <param name="order">位置情報算出で使う含意</param>
    /// <returns></returns>
    public static Location MeshCode2Location(long meshCode, int order)
    {
        var coord = MeshCode2Coordinate(meshCode, order);
        return Coordinate2Location(coord, order);
    }

    /// <summary>
    /// "AreaMesh" の座標から位置情報を算出する
    /// </summary>
    public static Location MeshCode2Location(AreaMesh mesh)
        => MeshCode2Location(mesh.MeshCode, mesh.MeshOrder);

    /// <summary>
    /// 位置情報を指定オーダーの AreaMesh モデルに変換したものを取得する
    /// </summary>
    public static AreaMesh Location2MeshCode(Location location, int order)
        => new AreaMesh(Location2MeshCodeNumber(location, order), order);

    /// <summary>
    /// 位置情報を指定オーダーの AreaMesh コードに変換したものを取得する
    /// </summary>
    public static long Location2MeshCodeNumber(Location location, int order)
    {
        var coord = Location2Coordinate(location, order);
        return Coordinate2MeshCodeNumber(coord, order);
    }


    /// <summary>
    /// 座標がマップ外を指していないか
    /// </summary>
    public static bool IsValidMeshCode(long meshCode)
    {
        // Also rejects the -1 that ChangeMeshOrder and Coordinate2MeshCodeNumber return on bad
        // input.
        var ret = meshCode >= 0 && meshCode < Pow10(13);
        return ret;
    }

    /// <summary>
    /// オーダーが正しい値かどうか
    /// </summary>
    public static bool IsValidMeshOrder(int meshOrder)
    {
        // Orders run from 1 to OrderNum, which is 4 with the current split table.
        var ret = 0 < meshOrder && meshOrder <= OrderNum;
        return ret;
    }

    /// <summary>
    /// 座標が有効な値かどうか
    /// </summary>
    public static bool IsValidLocation(double latitude, double longitude)
    {
        var ret = (latitude > 0) && (latitude < 46.010058) && (longitude > 100) && (longitude < 149.011202);
        return ret;
    }
    /// <summary>
    /// 座標が有効な値かどうか
    /// </summary>
    public static bool IsValidLocation(Location location)
        => IsValidLocation(location.latitude_, location.longitude_);


    /// <summary>
    /// State Checker
    /// </summary>
    [System.Diagnostics.Conditional("TL_DEBUG")]
    static void CHECK_VALID_MESHCODE(long meshCode, bool isValid)
    {
        if (!isValid) {
        }
    }
    /// <summary>
    /// The compiler removes calls to these checks unless TL_DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("TL_DEBUG")]
    static void CHECK_VALID_MESHORDER(int meshOrder, bool isValid)
    {
        if (!isValid) {
        }
    }

    [System.Diagnostics.Conditional("TL_DEBUG")]
    static void CHECK_VALID_LOCATION(double latitude, double longitude, bool isValid)
    {
        if (!isValid) {
        }
    }
}
