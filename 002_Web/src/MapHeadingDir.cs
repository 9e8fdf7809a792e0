/*
 * A singleton that rotates and places a heading indicator around the GPS point. On each new
 * compass timestamp it builds a correction quaternion from gravity, the magnetometer and the gyro
 * attitude, and keeps it only if it is finite. Each frame while the map is ready, it applies that
 * correction to the live gyro attitude and turns the result into a heading angle. It smooths that
 * angle, adds the map bearing, and puts the indicator half the radar radius from the GPS point in
 * that direction. Show is compiled only when MOBILE is defined, but Hide always is.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class MapHeadingDir : SingletonBehaviour<MapHeadingDir> {
  private const string mobileMacro_ = "MOBILE";

  private CachedComponentFinder<Animator> cachedDirAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
  
  private float currentDegree_;
  private Quaternion targetCorrection_ = Quaternion.identity;
  
  private static Vector3 RawVector {
    get {
      var v = Input.compass.rawVector;
      // Only on Android is the raw vector remapped to the current screen orientation; portrait and
      // other platforms keep it unchanged.
      if(Application.platform == RuntimePlatform.Android) {
        switch(Screen.orientation) {
        case ScreenOrientation.LandscapeLeft: v = new Vector3(-v.y, +v.x, +v.z); break;
        case ScreenOrientation.LandscapeRight: v = new Vector3(+v.y, -v.x, +v.z); break;
        case ScreenOrientation.PortraitUpsideDown: v = new Vector3(-v.x, -v.y, +v.z); break;
        }
      }
      return v;
    }
  }

  private static Quaternion GyroAttitude { get { return ChangeAxis(Input.gyro.attitude); } }
  
  /// <summary>
  /// Negating x and y gives the same rotation as the common (x, y, -z, -w) remap, because q and -q
  /// are the same rotation.
  /// </summary>
  private static Quaternion ChangeAxis(Quaternion q) { return new Quaternion(-q.x, -q.y, +q.z, +q.w); }
  
  private static Quaternion GetCorrection() {
    var gravity = Input.gyro.gravity.normalized;
    var normal = RawVector;
    // 水平面の垂線
    var proj = normal - Vector3.Dot(gravity, normal) * gravity;
    // デバイス座標から見た世界座標の回転量
    var q1 = ChangeAxis(Quaternion.Inverse(Quaternion.LookRotation(proj, -gravity)));
    // 世界座標から見たデバイス座標の回転量
    var q2 = Quaternion.Inverse(GyroAttitude);
    return q1 * q2;
  }

  private void Start() {
    this.UpdateAsObservable()
      .Select((Unit _) => Input.compass.timestamp).DistinctUntilChanged()
      .Select((double _) => GetCorrection()).Where((Quaternion c) => !c.IsNaNOrInfinity())
      .Subscribe((Quaternion c) => { targetCorrection_ = c; });
    this.UpdateAsObservable().Where((Unit _) => MapField.Available && MapBody.Parameter != null)
      .Subscribe((Unit _) => {
        var q = targetCorrection_ * GyroAttitude * Quaternion.Euler(90.0f, 0.0f, 0.0f);
        // Atan2(z, x) gives the forward vector's angle from +x in the horizontal plane; 90 degrees
        // is then subtracted.
        var u = q * Vector3.forward; var targetDegree = Mathf.Atan2(u.z, u.x) * Mathf.Rad2Deg - 90.0f;
        // Capped at 1 so a long frame snaps to the target instead of overshooting. For example,
        // deltaTime 0.02 with coefficient 10 gives 0.2.
        var ratio = Mathf.Min(Time.deltaTime * MapBody.Parameter.HeadingUpInterpCoef, 1.0f);
        currentDegree_ = Mathf.LerpAngle(currentDegree_, targetDegree, ratio);
        // C# % keeps the sign, so -30 stays -30 and becomes 330 on the next line.
        var correctDegree = (currentDegree_ + MapField.Bearing) % 360.0f;
        if(correctDegree < 0) { correctDegree += 360.0f; }
        transform.localEulerAngles = Vector3.forward * correctDegree;
        // The radius is converted from meters to map units and halved, and the angle is turned by
        // 90 before the polar-to-cartesian conversion.
        var offset = VectorEx.Polar2Cart(correctDegree + 90.0f, 
          SingletonBehaviour<MapField>.Instance.Meter2Unit(MapBody.Parameter.RaderRadius) * 0.5f);
        transform.SetPos2D(offset + SingletonBehaviour<GpsPoint>.Instance.N((GpsPoint t) => t.transform.GetPos2D()));
      });
  }
  
  private Animator DirAnimator { get { return cachedDirAnimator_.GetComponentInChildren(transform); } }

  [System.Diagnostics.Conditional(mobileMacro_)]
  public void Show() {
    gameObject.SetActive(true);
    DirAnimator.SetTrigger("In");
  }

  public void Hide() {
    gameObject.SetActive(false);
  }
}
