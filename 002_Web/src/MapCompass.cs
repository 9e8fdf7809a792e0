/*
 * Drives a compass widget found under a given parent transform. Its button switches the map to
 * north-up, and MoveMeter writes the distance text. Update, which the owner must call each frame,
 * eases the needle toward the map bearing through one shared Interp. The needle turns the short
 * way around and is normalised to 0 to 360 degrees.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapCompass {
  private const float AnimationSec = 0.5f;

  private readonly Transform parent_;
  private CachedComponentFinder<TextMeshProUGUI> cachedMeter_ = new CachedComponentFinder<TextMeshProUGUI>("Distance/Count");
  private CachedComponentFinder<Button> cachedCompassButton_ = new CachedComponentFinder<Button>("Azimuth/Btn");
  private CachedComponentFinder<RectTransform> cachedCompassImage_ = new CachedComponentFinder<RectTransform>("Azimuth/Btn/Normal/AzimuthDirection");
  /// <summary>
  /// Starts at 0 with ease-out; the constructor sets its duration to AnimationSec.
  /// </summary>
  private Interp interp_ = new Interp(0, Interp.Type.EaseOut);

  public MapCompass(Transform parent) {
    parent_ = parent;
    CachedCompassButton.onClick.AddListener(() => {
      // MapData is null when MapBody is unavailable, so a click at that time does nothing.
      if(MapData != null) MapData.SetOrientationMode(MapOrientationMode.NorthUp);
    });
    interp_.AnimationSec = AnimationSec;
  }

  public int MoveMeter {
    set {
      cachedMeter_.GetComponent(parent_).text = value.ToString();
    }
  }

  private Button CachedCompassButton { get { return cachedCompassButton_.GetComponent(parent_); } }
  private RectTransform CachedCompassImage { get { return cachedCompassImage_.GetComponent(parent_); } }

  private QuestGameData GameData {
    get { return MapBody.Available == false ? null : MapBody.Instance.GameData; }
  }

  private MapData MapData {
    get { return MapBody.Available == false ? null : MapBody.Instance.MapData; }
  }

  public void Update() {
    if(!MapField.Available) return;
    
    // If the old destination and the new bearing are more than half a turn apart, the current
    // value is shifted by 360 so the needle takes the short path. For example, destination 350 and
    // bearing 10 give a delta of 340, so a value near 350 becomes about -10 and moves 20 degrees
    // to reach 10.
    var deltaAngle = interp_.DestValue - MapField.Bearing;
    
    if(deltaAngle < -180) {
      interp_.Value += 360;
    } else if(deltaAngle > 180) {
      interp_.Value -= 360;
    }

    var bearing = MapField.Bearing;
    interp_.SetAnimValue(bearing);
    
    // Rotation is written only when interp_.Update() returns true.
    if(interp_.Update()) {
      // (-Bearing) % 360 は cocos の回転計算とは結果が異なる場合がある
      var euler = CachedCompassButton.transform.localEulerAngles;
      var a = interp_.Value;
      var mod = 360f;
      // Raises negatives into range before the modulo, because C# % keeps the sign. For example,
      // -30 becomes 330 and 370 becomes 10.
      while(a < 0) {
        a += mod;
      }
      
      a = a % mod;
      euler.z = a;
      CachedCompassButton.transform.localEulerAngles = euler;
    }
  }
}
