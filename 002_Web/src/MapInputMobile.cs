/*
 * Turns touch input into map zoom and rotation. Every subscription shares one Update stream that
 * only passes frames where the map is available, movable and not animating. Pinch distance drives
 * zoom. One finger inside the input rectangle drives bearing. North-up mode pins bearing to 0. The
 * rectangle is computed at the end of Start, and IsRotateTouchCheck reads it on later frames.
 */
using System;
using System.Linq;

using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class MapInputMobile : MonoBehaviour
{
  private RectTransform touchRange_;
  private Rect touchRangeRect_;

  /// <summary>
  /// A per-frame rotation step larger than this many degrees is discarded instead of applied.
  /// </summary>
  private int bearingLimitDegree_ = 30;
  public int BearingLimitDegree
  {
    set { bearingLimitDegree_ = value; }
    get { return bearingLimitDegree_; }
  }

  private MapData MapData
  {
    get
    {
      return MapBody.Available ? SingletonBehaviour<MapBody>.Instance.MapData : null;
    }
  }

  public void Start()
  {
    // Publish().RefCount() lets the three subscriptions below share one filtered Update source.
    var update = this.UpdateAsObservable().Where(_ => MapBody.Available && MapBody.IsMovable && !MapBody.UnderAnimation).Publish().RefCount();

    // This is a two-slot sliding window of pinch distances that is reused every frame. The value
    // -1 marks a frame with fewer than two touches, so a delta only passes when both the previous
    // and the current frame had a pinch.
    var pinchBuffer = Enumerable.Repeat(-1.0f, 2).ToArray();
    update
      .Select((_, i) =>
      {
        var distance = -1.0f;
        if (Input.touchCount >= 2)
        {
          distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
        }
        pinchBuffer[0] = pinchBuffer[1];
        pinchBuffer[1] = distance;
        return pinchBuffer;
      })
      .Where(buf => buf[0] > 0 && buf[1] > 0).Select(buf => buf[1] - buf[0])
      .Subscribe(distance =>
      {
        // Example: a finger gap that grows from 300 to 350 pixels gives 50 / 500, raising
        // NormalizedZoom by 0.1.
        MapField.NormalizedZoom += distance / 500f;
      });

    update.Where(_ => MapData.OrientationMode == MapOrientationMode.NorthUp).Subscribe(_ =>
    {
      MapField.Bearing = 0;
    });

    // Vector3.back has z = -1 and marks "no rotate touch". Real touch points get z = 1, so the
    // filter below can tell them apart.
    var rotateBuffer = Enumerable.Repeat(Vector3.back, 2).ToArray();
    update
      .Select((_, i) =>
      {
        var touch = Vector3.back;
        if (IsRotateTouchCheck())
        {
          touch = MapBody.GetMapCamera().ScreenToWorldPoint((Vector3)Input.GetTouch(0).position).PutZ(1);
        }
        rotateBuffer[0] = rotateBuffer[1];
        rotateBuffer[1] = touch;
        return rotateBuffer;
      })
      .Where(buf => buf[0].z > 0 && buf[1].z > 0 && buf[0] != buf[1]).Select((buf, i) =>
      {
        //Viewの回転減算
        //2点それぞれのatan2の差を度に変換して回転量とする
        Vector3 v0 = buf[0], v1 = buf[1];
        // The step is the change in the touch's angle about the world origin. Example: (1,0) to
        // (0,1) is 90 degrees, which exceeds the default 30 and becomes 0. Crossing from 179 to
        // -179 degrees yields -358 and is also dropped.
        var radian = (Mathf.Atan2(v1.y, v1.x) - Mathf.Atan2(v0.y, v0.x)) * Mathf.Rad2Deg;
        if (Mathf.Abs(radian) > bearingLimitDegree_)
        {
          radian = 0.0f;  // 動き過ぎ防止
        }
        return radian;
      })
      .Subscribe(d =>
      {
        // Any manual rotation switches the orientation mode to Custom, so the north-up
        // subscription stops resetting the bearing.
        MapData.SetOrientationMode(MapOrientationMode.Custom);
        MapField.Bearing += d;
      });

    touchRange_ = transform.Find("InputRange").GetComponent<RectTransform>();
    // The ratio between the real screen size and the CameraUtility design size converts the layout
    // offsets into screen pixels.
    Vector2 scale = new Vector2(Screen.width / CameraUtility.Width, Screen.height / CameraUtility.Height);
    Vector2 minPosition = new Vector2(touchRange_.offsetMin.x * scale.x, touchRange_.offsetMin.y * scale.y); // min, maxは左回りなので
    Vector2 maxPosition = new Vector2(touchRange_.offsetMax.x * scale.x, touchRange_.offsetMax.y * scale.y);
    // The rectangle starts at the scaled offsetMin, and its size is offsetMax minus offsetMin.
    touchRangeRect_.Set(minPosition.x, minPosition.y, maxPosition.x - minPosition.x, maxPosition.y - minPosition.y);
  }

  private bool IsRotateTouchCheck()
  {
    // Rotation only counts with exactly one touch, so a two-finger pinch never rotates.
    if (Input.touchCount == 1)
    {
      return touchRangeRect_.Contains(Input.GetTouch(0).position);
    }

    return false;
  }
}
