/*
 * Splits a latitude and longitude into three levels of grid digits, each level holding a latitude
 * part and a longitude part, and rebuilds the cell's lower corner location from them. Moving by
 * whole cells adds to one level and then carries between levels before the first level is clamped.
 * The third level carries in base 10 and the second in base 8. At each level the combined codes
 * put the latitude digit in front of the longitude digit.
 */
using UnityEngine;
using System;


public class AreaMeshCode
{
    public AreaMeshCode(int first, int second, int third)
    {
        First = first;
        Second = second;
        Third = third;
    }

    /// <summary>
    /// Works in whole arc-seconds. Latitude levels are 2400, 300 and 30 seconds tall, and longitude
    /// levels are 3600, 450 and 45 seconds wide, counted from longitude 100. For 35.75, 139.75, the
    /// 128700 s of latitude give 53, 5, 0 and the 143100 s of longitude give 39, 6, 0. So First is
    /// 5339, Second is 56 and Third is 0, and any leftover seconds are dropped.
    /// </summary>
    public AreaMeshCode(Location location)
    {
        int rem = (int)(location.latitude_ * 3600);
        LatitudeFirst = Math.DivRem(rem, 2400, out rem);
        LatitudeSecond = Math.DivRem(rem, 300, out rem);
        LatitudeThird = Math.DivRem(rem, 30, out rem);

        rem = (int)((location.longitude_ - 100) * 3600);
        LongitudeFirst = Math.DivRem(rem, 3600, out rem);
        LongitudeSecond = Math.DivRem(rem, 450, out rem);
        LongitudeThird = Math.DivRem(rem, 45, out rem);
    }


    int FirstCode(int latCode, int lonCode)
        => 100 * latCode + lonCode;

    public int First
    {
        get => FirstCode(LatitudeFirst, LongitudeFirst);

        private set
        {
            LatitudeFirst = value / 100;
            LongitudeFirst = value % 100;
        }
    }

    int LatitudeFirst { get; set; }

    int LongitudeFirst { get; set; }


    int SecondCode(int latCode, int lonCode)
        => 10 * latCode + lonCode;

    int ThirdCode(int latCode, int lonCode)
        => 10 * latCode + lonCode;


    public int Second
    {
        get => 10 * LatitudeSecond + LongitudeSecond;

        private set
        {
            LatitudeSecond = value / 10;
            LongitudeSecond = value % 10;
        }
    }

    int LatitudeSecond { get; set; }

    int LongitudeSecond { get; set; }


    public int Third
    {
        get => 10 * LatitudeThird + LongitudeThird;

        private set
        {
            LatitudeThird = value / 10;
            LongitudeThird = value % 10;
        }
    }

    int LatitudeThird { get; set; }

    int LongitudeThird { get; set; }


    public int Code => 10000 * First + 100 * Second + Third;
    public int LatitudeCode => 100 * LatitudeFirst + 10 * LatitudeSecond + LatitudeThird;
    public int LongitudeCode => 100 * LongitudeFirst + 10 * LongitudeSecond + LongitudeThird;


    public Location ToLocation()
    {
        // Inverts the seconds split: 2400 s is 1/1.5 degree, 300 s is 1/12 and 30 s is 1/120, so
        // the example above comes back as 35.75, 139.75.
        double lat = (double)LatitudeFirst / 1.5 + LatitudeSecond / 12.0 + LatitudeThird / 120.0;
        double lon = (double)LongitudeFirst + 100 + LongitudeSecond / 8.0 + LongitudeThird / 80.0;
        return new Location(lat, lon);
    }

    public Location[] SquareLocations()
        => new Location[] { ToLocation(), North().East().ToLocation() };


    // delta 分 North に移動した AreaMeshCode を返す。 order が範囲外の場合は最大値もしくは最小値になる。
    public AreaMeshCode North(AreaMeshCode.Order order = AreaMeshCode.Order.Third, int delta = 1)
    {
        var first = LatitudeFirst;
        var second = LatitudeSecond;
        var third = LatitudeThird;
        Add(ref first, ref second, ref third, delta, order);
        // Only the first level is clamped; the second and third levels are kept in range by the
        // carry step.
        first = Math.Min(89, Math.Max(0, first));
        return new AreaMeshCode(FirstCode(first, LongitudeFirst), SecondCode(second, LongitudeSecond), ThirdCode(third, LongitudeThird));
    }

    // offset 分 South に移動した AreaMeshCode を返す。 order が範囲外の場合は最大値もしくは最小値になる。
    public AreaMeshCode South(AreaMeshCode.Order order = AreaMeshCode.Order.Third, int offset = 1)
        => North(order, -offset);

    // delta 分 East に移動した AreaMeshCode を返す。 order が範囲外の場合は最大値もしくは最小値になる。
    public AreaMeshCode East(AreaMeshCode.Order order = AreaMeshCode.Order.Third, int delta = 1)
    {
        var first = LongitudeFirst;
        var second = LongitudeSecond;
        var third = LongitudeThird;
        Add(ref first, ref second, ref third, delta, order);
        first = Math.Min(180, Math.Max(0, first));
        return new AreaMeshCode(FirstCode(LatitudeFirst, first), SecondCode(LatitudeSecond, second), ThirdCode(LatitudeThird, third));
    }

    // offset 分 West に移動した AreaMeshCode を返す。 order が範囲外の場合は最大値もしくは最小値になる。
    public AreaMeshCode West(AreaMeshCode.Order order = AreaMeshCode.Order.Third, int offset = 1)
        => East(order, -offset);



    /// <summary>
    /// Adds delta at the chosen level, where any value other than First or Second means Third, then
    /// normalises with a carry in the direction of the move.
    /// </summary>
    void Add(ref int fst, ref int snd, ref int trd, int delta, AreaMeshCode.Order order)
    {
        switch (order)
        {
            case Order.First:  fst += delta; break;
            case Order.Second: snd += delta; break;
            default:           trd += delta; break;
        }

        if (delta < 0) {
            CheckCarryDown(ref fst, ref snd, ref trd);
        } else {
            CheckCarryUp(ref fst, ref snd, ref trd);
        }
    }

    /// <summary>
    /// Assumes non-negative parts. For example, a third of 9 plus 1 becomes third 0 with second +1,
    /// and a second of 8 becomes second 0 with first +1.
    /// </summary>
    void CheckCarryUp(ref int fst, ref int snd, ref int trd)
    {
        snd += trd / 10;
        trd = trd % 10;
        fst += snd / 8;
        snd = snd % 8;
    }

    void CheckCarryDown(ref int fst, ref int snd, ref int trd)
    {
        // Borrows the ceiling of the deficit. Third -1 gives d = 1, so third becomes 9 and second
        // drops by 1; third -11 gives d = 2, so third becomes 9 and second drops by 2.
        if (trd < 0) {
            var mod = 0;
            var d = Math.DivRem(-trd, 10, out mod);
            if (mod > 0) ++d;
            trd += 10 * d;
            snd -= d;
        }

        if (snd < 0) {
            var mod = 0;
            var d = Math.DivRem(-snd, 8, out mod);
            if (mod > 0) ++d;
            snd += 8 * d;
            fst -= d;
        }
    }

    public override string ToString()
        => $"{First}-{Second}-{Third}";


    public enum Order
    {
        First=0,
        Second=1,
        Third=2
    }
}
