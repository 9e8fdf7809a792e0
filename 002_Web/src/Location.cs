global using GoogleMapAPIv2;

using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace GoogleMapAPIv2
{
    /// <summary>
    /// A latitude/longitude pair in degrees: exactly two doubles, so arrays of it can be pinned and
    /// read as 16-byte records (BitConverterEx). Distances use an equirectangular model around the
    /// first point: x is metres east, y metres north.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Location
    {
        /// <summary>
        /// Metres per degree of latitude (and of longitude at the equator).
        /// </summary>
        public const double meterPerDegree_ = 6378137.0 * Math.PI / 180.0;

        /// <summary>
        /// No location: outside the range of latitudes.
        /// </summary>
        public static readonly Location null_ = new Location(-100, -100);

        public double latitude_;
        public double longitude_;

        public Location(double latitude, double longitude)
        {
            latitude_ = latitude;
            longitude_ = longitude;
        }

        public bool IsNull()
        {
            return this == null_;
        }

        double MeterPerLongitudeDegree
        {
            get { return meterPerDegree_ * Math.Cos(latitude_ * Math.PI / 180.0); }
        }

        /// <summary>
        /// Metres from here to location (x east, y north).
        /// </summary>
        public Vector2 DistanceToLocation(Location location)
        {
            return new Vector2(
                (float)((location.longitude_ - longitude_) * MeterPerLongitudeDegree),
                (float)((location.latitude_ - latitude_) * meterPerDegree_));
        }

        public float SqrDistanceToLocation(Location location)
        {
            return DistanceToLocation(location).sqrMagnitude;
        }

        public float SqrDistanceToLocation(double latitude, double longitude)
        {
            return SqrDistanceToLocation(new Location(latitude, longitude));
        }

        public static float DistanceMeter(Location a, Location b)
        {
            return a.DistanceToLocation(b).magnitude;
        }

        /// <summary>
        /// The location meter away from here (x east, y north); the inverse of DistanceToLocation.
        /// </summary>
        public Location MovedMeterLocation(Vector2 meter)
        {
            return new Location(latitude_ + meter.y / meterPerDegree_, longitude_ + meter.x / MeterPerLongitudeDegree);
        }

        /// <summary>
        /// The corners of the rectangle centred here: [left up, right down].
        /// </summary>
        public Location[] GetRectFromSideMeter(double latitudeSideMeter, double longitudeSideMeter)
        {
            var half = new Vector2((float)longitudeSideMeter, (float)latitudeSideMeter) / 2f;
            return new Location[] {
                MovedMeterLocation(new Vector2(-half.x, half.y)),
                MovedMeterLocation(new Vector2(half.x, -half.y)),
            };
        }

        /// <summary>
        /// The corners of the square centred here: [left down, right up].
        /// </summary>
        public Location[] GetSquareFromSideMeter(double sideMeter)
        {
            var half = Vector2.one * (float)sideMeter / 2f;
            return new Location[] { MovedMeterLocation(-half), MovedMeterLocation(half) };
        }

        public static Location operator +(Location a, Location b)
        {
            return new Location(a.latitude_ + b.latitude_, a.longitude_ + b.longitude_);
        }

        public static Location operator -(Location a, Location b)
        {
            return new Location(a.latitude_ - b.latitude_, a.longitude_ - b.longitude_);
        }

        public static Location operator /(Location a, float b)
        {
            return new Location(a.latitude_ / b, a.longitude_ / b);
        }

        public static bool operator ==(Location a, Location b)
        {
            return a.latitude_ == b.latitude_ && a.longitude_ == b.longitude_;
        }

        public static bool operator !=(Location a, Location b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Location && this == (Location)obj;
        }

        public override int GetHashCode()
        {
            return latitude_.GetHashCode() ^ (longitude_.GetHashCode() << 1);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", latitude_, longitude_);
        }
    }
}
