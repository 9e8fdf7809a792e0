/*
 * Holds a map camera pose as latitude, longitude, zoom and bearing. LANBEVOView gets it back by
 * value from the native camera query and passes it in again to restore the camera, so the declared
 * field order is part of the layout the native side fills.
 */
using UnityEngine;

public struct LanbevoCameraPosition {
  public double lat_;
  public double lng_;
  public double zoom_;
  public float bearing_;

  /// <summary>
  /// With every argument left at zero this equals the default struct, the pose GetCameraPosition
  /// returns while the view is not Ready.
  /// </summary>
  public LanbevoCameraPosition(double lat = 0, double lng = 0, double zoom = 0, float bearing = 0) {
    lat_ = lat;
    lng_ = lng;
    zoom_ = zoom;
    bearing_ = bearing;
  }

  public Location TargetLocation {
    get {
      return new Location(lat_, lng_);
    }
  }

  public void Init(double lat, double lng, double zoom, float bearing) {
    lat_ = lat;
    lng_ = lng;
    zoom_ = zoom;
    bearing_ = bearing;
  }

  public void Init(Location location, double zoom, float bearing = 0) {
    Init(location.latitude_, location.longitude_, zoom, bearing);
  }

  public void SetLocation(Location latlon) {
    lat_ = latlon.latitude_;
    lng_ = latlon.longitude_;
  }

  public void SetZoom(float zoom) {
    zoom_ = zoom;
  }

  public void SetBearing(float bearing) {
    bearing_ = bearing;
  }

  public override string ToString() {
    return StringExtensions.Formats("latlon({0}, {1}), zoom({2}), bearing({3})", lat_, lng_, zoom_, bearing_);
  }
}
