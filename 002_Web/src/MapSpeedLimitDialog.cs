/*
 * Detects driving at excessive speed and shows a blocking dialog while it lasts. After SetUp, a
 * one-second timer samples the last location and computes km/h from each consecutive pair of
 * samples. The results go into moveSpeedSubject_. A second subscription checks the recent speeds
 * with separate thresholds to set or clear isOverSpeed_. A per-frame check shows the dialog when
 * over-speed begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class MapSpeedLimitDialog : SingletonBehaviour<MapSpeedLimitDialog>
{

  [SerializeField]
  private Tapguard tapguard_;

  private starling.CachedGameObject dialogPrefab_ = new starling.CachedGameObject("UI/Dialog/DialogCommon");
  private TopDialog dialog_;
  public const int checkInterval_ = 1;

  private Subject<int> moveSpeedSubject_ = new Subject<int>();

  private bool isOverSpeed_;
  private IEnumerator showDialogCoroutine_;

  public static bool IsOverSpeedOrDefault
  {
    get
    {
      // Returns false when no instance exists.
      return IsValid && Instance.IsOverSpeed;
    }
  }

  private bool IsOverSpeed
  {
    get
    {
      // Over-speed is not reported while MapActionExecuter.UnderActing is true.
      var ret = isOverSpeed_ && !MapActionExecuter.UnderActing;
      return ret;
    }
  }

  public IObservable<int> MoveSpeedAsObservable()
  {
    return moveSpeedSubject_.AsObservable();
  }

  public void SetUp()
  {
    dialog_ = dialogPrefab_.Instantiate(transform).AddComponent<TopDialog>();
    dialog_.CachedTapguard = tapguard_;

    // 現在地情報に成功しているとき
    Observable.Timer(TimeSpan.FromSeconds(checkInterval_), TimeSpan.FromSeconds(checkInterval_)).Where(_ => MapBody.Available && MapBody.IsMovable && Geometry.LocationAvailable)
      // 過去2箇所から速度を計算
      .Select(_ => Data.Gather()).Buffer(2, 1).Where(x => x.Count == 2)
      .Select(x => Data.GetSpeedKmPerHourAsInt(x[0], x[1]))
      .Subscribe(speed =>
      {
        moveSpeedSubject_.OnNext(speed);
      }).AddTo(gameObject);

    // Speeds of 300 km/h or more are discarded. The window length is the larger of the two second
    // counts, read once at SetUp, and advances by one sample.
    moveSpeedSubject_.Where(speed => speed < 300).Buffer(Mathf.Max(MapBody.Parameter.SpeedLimitSecond,MapBody.Parameter.SpeedLimitReleaseSecond), 1)
      .Subscribe(history =>
      {
        var resultLimitOver = true;
        var resultLimitRelease = true;
        var param = MapBody.Parameter;
        for (var i = 0; i < history.Count; i++)
        {
          // Walks the window from the newest sample. Example: with SpeedLimitSecond 3 and
          // SpeedLimitReleaseSecond 5, over-speed needs the last 3 speeds above the limit, and
          // release needs the last 5 below the release speed. If neither holds, the flag keeps its
          // value.
          var speed = history[history.Count - 1 - i];
          if (i < param.SpeedLimitSecond) { resultLimitOver &= speed > param.SpeedLimitSpeedPerHour; }
          if (i < param.SpeedLimitReleaseSecond) { resultLimitRelease &= speed < param.SpeedLimitReleaseSpeedPerHour; }
        }

        if (resultLimitOver)
        {
          isOverSpeed_ = true;           
        }
        else if (resultLimitRelease)
        {
          isOverSpeed_ = false;
        }
      });

    this.UpdateAsObservable()
      // 速度超過背景ON機能制限ON
      .Select(_ => IsOverSpeed).DistinctUntilChanged().Where(isOver => isOver)
      .Subscribe(isOver =>
      {
       if(showDialogCoroutine_!=null)
       {
        StopCoroutine(showDialogCoroutine_);
       }
       // The dialog stays open until IsOverSpeed turns false. The previous dialog coroutine is
       // stopped above before this one replaces it.
       showDialogCoroutine_ = dialog_.ShowSimple("速度超過を検知しました。\n機能を制限します", new WaitWhile(()=>IsOverSpeed));
       // Clears the reference when the coroutine ends, so a finished dialog is not stopped again.
       this.StartCoroutine(showDialogCoroutine_,()=>{showDialogCoroutine_=null;});
      });
  }

  private struct Data
  {
    public Location location_;
    public DateTime time_;

    public static Data Gather()
    {
      Location location;
      MapField.GetLastLocation(out location);
      return new Data { location_ = location, time_ = DateTime.Now };
    }

    public static int GetSpeedKmPerHourAsInt(Data before, Data after)
    {
      var distMeter = Location.DistanceMeter(before.location_, after.location_);
      var timeSeconds = Mathf.Abs((float)(after.time_ - before.time_).TotalSeconds);
      // Samples less than 0.1 s apart report 0 rather than dividing by a tiny interval.
      if (timeSeconds < 0.1f)
      {
        return 0;
      }
      // Multiplying m/s by 3.6 gives km/h, rounded down. Example: 50 m in 1 s becomes 180.
      var speedPerHour = Mathf.FloorToInt(distMeter / timeSeconds * 3.6f);
      return speedPerHour;
    }
  }

}
