/*
 * Converts between latitude/longitude and global Mercator pixel coordinates at a zoom level, and
 * builds on those conversions to measure meters in pixels and to lay out a grid of tile centers.
 * Every conversion scales by GetHalfPixelSideOf, so x runs from 0 to twice that value across
 * -180..180 degrees of longitude. y is 0 at the northern latitude cap and grows southward. The
 * static fields compute the latitude cap's inverse-hyperbolic-tangent term once, and both
 * directions of the y conversion use it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;
using UnityEngine;


/// <summary>
/// googleマップに関する色々
/// </summary>
public static class GoogleMapUtility
{
    /// <summary>
    /// 緯度の最大絶対値(googleに依存)
    /// </summary>
    public static readonly double latitudeMaxAbs_ = 85.05112878;
    /// <summary>
    /// 緯度の最大絶対値のラジアン値
    /// </summary>
    public static readonly double latitudeMaxAbsRad_ = (Math.PI / 180.0) * latitudeMaxAbs_;
    /// <summary>
    /// 緯度の最大絶対値のsin値
    /// </summary>
    public static readonly double latitudeMaxAbsSin_ = Math.Sin(latitudeMaxAbsRad_);
    /// <summary>
    /// 緯度の最大絶対値のsinのhigh多項値(PixelY2Latitude等の計算で使うから)
    /// </summary>
    public static readonly double aTanhLatitudeMaxAbsSin_ = ATanh(latitudeMaxAbsSin_);

    /// <summary>
    /// 経緯度から表記googleマップピクセル座標系のdouble値を算出
    /// </summary>
    public static Point<double> Location2Pixeld(Location location, int zoom)
    {
        return new Point<double>(Longitude2PixelX(location.longitude_, zoom), Latitude2PixelY(location.latitude_, zoom));
    }

    /// <summary>
    /// Locationから表記googleマップピクセル座標系のint値を算出
    /// </summary>
    public static Point<int> Location2Pixeli(Location location, int zoom)
    {
        // Each axis is truncated toward zero by the cast, so a point keeps the pixel it falls
        // inside and not the nearest one.
        return new Point<int>((int)Longitude2PixelX(location.longitude_, zoom), (int)Latitude2PixelY(location.latitude_, zoom));
    }

    /// <summary>
    /// 経度から表記googleマップピクセル座標系のX座標を算出
    /// </summary>
    public static double Longitude2PixelX(double longitude, int zoom)
    {
        //-180 <= longitude_ <= 180
        return GetHalfPixelSideOf(zoom) * (longitude / 180d + 1d);
    }

    /// <summary>
    /// 緯度から表記googleマップピクセル座標系のY座標を算出
    /// </summary>
    public static double Latitude2PixelY(double latitude, int zoom)
    {
        //-90 <= latitude <= 90
        //緯度のsin
        double sinLatitude = Math.Sin((Math.PI / 180.0) * latitude);
        // At latitude latitudeMaxAbs_ the two ATanh terms cancel and y is 0. At the equator y is
        // the half-side times aTanhLatitudeMaxAbsSin_/π. North gives smaller y, and latitudes past
        // the cap give values outside the map.
        return GetHalfPixelSideOf(zoom) / Math.PI * ((-ATanh(sinLatitude)) + aTanhLatitudeMaxAbsSin_);
    }

    /// <summary>
    /// googleマップピクセル座標系のX座標から経度に変換
    /// </summary>
    public static double PixelX2Longitude(double x, int zoom)
    {
        // Inverse of Longitude2PixelX: at zoom 0 the half-side is 128, so x=128 gives longitude 0
        // and x=256 gives 180.
        return 180.0 * (x / GetHalfPixelSideOf(zoom) - 1.0);
    }

    /// <summary>
    /// googleマップピクセル座標系のY座標から緯度に変換
    /// </summary>
    public static double PixelY2Latitude(double y, int zoom)
    {
        // Inverse of Latitude2PixelY: tanh undoes ATanh to recover the sine of the latitude, and
        // Asin plus the degree factor turns it back into degrees.
        return (180.0 / Math.PI) * (Math.Asin(Math.Tanh((-Math.PI / GetHalfPixelSideOf(zoom)) * y + aTanhLatitudeMaxAbsSin_)));
    }

    /// <summary>
    /// googleマップピクセル座標系のXY座標から緯度経度に変換
    /// </summary>
    public static Location Pixel2Location(double x, double y, int zoom)
    {
        return new Location(PixelY2Latitude(y, zoom), PixelX2Longitude(x, zoom));
    }

    /// <summary>
    /// 指定ズームのタイルの左上隅から右下隅までのピクセル数の半分を返します。
    /// http://code.google.com/intl/ja/apis/maps/documentation/javascript/maptypes.html#WorldCoordinates
    /// </summary>
    public static int GetHalfPixelSideOf(int zoom)
    {
        // Zoom 0 gives 2^7 = 128, half of the 256-pixel world; at zoom 20 it is 2^27, which still
        // fits in an int.
        return (int)Math.Pow(2.0, zoom + 7);
    }

    /// <summary>
    /// 矩形の各辺がset_sideメートルになるピクセル数
    /// 矩形の左下隅のlocationを引数1にとる
    /// .x_は経度、y_は緯度
    /// </summary>
    public static Point<int> Meter2Pixeli(Location location, int zoom, double latiSideMeter, double longSideMeter)
    {
        // The result is the second corner's pixels minus the first corner's, so each sign follows
        // the corner order GetRectFromSideMeter returns. Here each corner is truncated to int
        // before the subtraction.
        Location[] locations = location.GetRectFromSideMeter(latiSideMeter, longSideMeter);
        var location1pixels = Location2Pixeli(locations[0], zoom);
        var location2pixels = Location2Pixeli(locations[1], zoom);

        return new Point<int>(location2pixels.x_ - location1pixels.x_, location2pixels.y_ - location1pixels.y_);
    }

    /// <summary>
    /// 矩形の各辺がset_sideメートルになるピクセル数
    /// 矩形の左下隅のlocationを引数1にとる
    /// .x_は経度、y_は緯度
    /// </summary>
    public static Point<double> Meter2Pixeld(Location location, int zoom, double latiSideMeter, double longSideMeter)
    {
        Location[] locations = location.GetRectFromSideMeter(latiSideMeter, longSideMeter);
        var location1pixels = Location2Pixeld(locations[0], zoom);
        var location2pixels = Location2Pixeld(locations[1], zoom);

        return new Point<double>(location2pixels.x_ - location1pixels.x_, location2pixels.y_ - location1pixels.y_);
    }

    /// <summary>
    /// 正方形の1辺がsideメートルになるピクセル数
    /// </summary>
    public static double Meter2Pixel(Location location, int zoom, float meter)
    {
        var res = Meter2Pixeld(location, zoom, meter, meter);
        // Averages the x and y spans into one figure for a square of that side, so a small
        // mismatch between the two axes is smoothed over.
        return ((double)res.x_ + (double)res.y_) / 2.0;
    }

    /// <summary>
    /// googleマップ表記でタイルを並べるためのlocationを算出
    /// .x_は左から何番目、.y_は上から何番目
    /// </summary>
    public static IEnumerable<Pair<Point<int>, Location>> GetLocation(Location centerLocation, int zoom, Point<int> elementSize, Point<int> elementNum)
    {
        // Lazy iterator: elements come out row by row from the top-left. The element at index
        // elementNum>>1 sits on the center pixel. With 3 columns, column 0 has offset -1, one
        // element width to the west. With 4 columns the center is index 2, with two elements
        // before it and one after.
        Point<double> googleMapPixelCenter = Location2Pixeld(centerLocation, zoom);
        Point<int> halfElementNum = new Point<int>(elementNum.x_ >> 1, elementNum.y_ >> 1);
        foreach (int row in Enumerable.Range(0, elementNum.y_))
        {
            int offsetRow = row - halfElementNum.y_;
            foreach (int column in Enumerable.Range(0, elementNum.x_))
            {
                int offsetColumn = column - halfElementNum.x_;
                yield return new Pair<Point<int>, Location>(
                    new Point<int>(column, row),
                    new Location(PixelY2Latitude(googleMapPixelCenter.y_ + offsetRow * elementSize.y_, zoom), PixelX2Longitude(googleMapPixelCenter.x_ + offsetColumn * elementSize.x_, zoom)));
            }
        }
    }

    /// <summary>
    /// 指定ズームのマップ画像の一片のピクセル数
    /// </summary>
    public static int GetMapSide(int zoom)
    {
        // Twice GetHalfPixelSideOf: 256 pixels at zoom 0.
        return (int)Math.Pow(2.0, zoom + 8);
    }

    /// <summary>
    /// 指定ズームの広域マップ１ブロックの一辺
    /// </summary>
    public static int GetMapTextureSideNum(int zoom)
    {
        return (int)Math.Pow(2.0, zoom);
    }

    /// <summary>
    /// 逆双曲線正接を返します。
    /// </summary>
    static double ATanh(double x)
    {
        // Defined for |x| < 1; at x = ±1 the division reaches infinity. The latitude cap keeps the
        // shared constant below 1.
        return Math.Log((1 + x) / (1 - x)) / 2.0;
    }
}
