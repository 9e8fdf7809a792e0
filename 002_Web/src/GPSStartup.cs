/*
 * A device sensor test screen. Awake builds a 100-row LogView, binds two input fields to the
 * location accuracy and distance settings, and starts the Running coroutine through a UniRx
 * observable. The Reload button disposes that subscription and subscribes again, which restarts
 * Running with the current settings. Running starts the location service, compass and gyro, and
 * waits for initialization. It then shows acceleration, raw compass and gravity readings every
 * frame and logs latitude, longitude and time whenever a new location fix arrives. It stops when
 * the service leaves the Running state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GPSStartup : MonoBehaviour
{
    private LogView logView_;
    private InputField desiredAccuracyInMetersField_;
    private InputField updateDistanceInMetersField_;
    private Text accelerationField_;
    private Text compassField_;
    private Text gravityField_;

    private float desiredAccuracyInMeters_ = 5.0f;
    private float updateDistanceInMeters_ = 5.0f;

    private IObservable<Unit> observable_;
    private IDisposable disposable_;

    private IEnumerator Running()
    {
        logView_.Clear();
        accelerationField_.text = string.Empty;
        compassField_.text = string.Empty;

        // If the user has location turned off, only a message is logged and the service is never
        // started.
        if (!Input.location.isEnabledByUser)
        {
            logView_.AddText("gps disabled");
            yield break;
        }

        // Stop is called before Start because a Reload disposes the previous run mid-loop, before
        // its own final Stop. Restarting also makes the service take up the newly entered accuracy
        // and distance values.
        Input.location.Stop();
        Input.location.Start(desiredAccuracyInMeters_, updateDistanceInMeters_);
        Input.compass.enabled = true;
        Input.gyro.enabled = true;

        // The wait is polled at most 120 times at one-second intervals, so initialization gets
        // about two minutes.
        int maxWait = 120;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // A maxWait of zero is reported as a time out and ends the run without entering the sensor
        // loop.
        if (maxWait < 1)
        {
            logView_.AddText("time out");
            yield break;
        }

        bool finish = false;
        double timestamp = 0;
        while (!finish)
        {
            var a = Input.acceleration;
            accelerationField_.text = string.Format("{0:f1} {1:f1} {2:f1}", a.x, a.y, a.z);
            var c = Input.compass.rawVector;
            compassField_.text = string.Format("{0} {1} {2}", (int)c.x, (int)c.y, (int)c.z);
            var gravity = Input.gyro.gravity;
            gravityField_.text = string.Format("{0:f1} {1:f1} {2:f1}", gravity.x, gravity.y, gravity.z);

            if (Input.location.status == LocationServiceStatus.Running)
            {
                // timestamp starts at 0, so the first fix is always logged. After that a line is
                // added only when the service reports data with a new timestamp, not once per
                // frame.
                if (timestamp != Input.location.lastData.timestamp)
                {
                    timestamp = Input.location.lastData.timestamp;
                    // The fix timestamp, in seconds, is truncated to long before it is converted
                    // for display.
                    logView_.AddText(Input.location.lastData.latitude + " " + Input.location.lastData.longitude + " " + UnixTime.FromUnixTime((long)Input.location.lastData.timestamp));
                }

                yield return null;
            }
            else
            {
                // Any status other than Running (stopped or failed) ends the loop after one last
                // sensor update, and execution falls through to Stop.
                finish = true;
            }
        }

        Input.location.Stop();
    }

    private void Awake()
    {
        var canvas = GameObject.Find("Canvas").transform;
        logView_ = LogView.CreateFromPrefab(100);
        logView_.transform.SetParent(canvas.Find("LogView"), false);

        var panel = canvas.Find("Panel");
        var reload = panel.Find("Reload").GetComponent<Button>();

        desiredAccuracyInMetersField_ = panel.Find("UpdateDistanceInMeters").GetComponent<InputField>();
        desiredAccuracyInMetersField_.text = desiredAccuracyInMeters_.ToString();
        desiredAccuracyInMetersField_.onEndEdit.AddListener((data) =>
            {
                if (!String.IsNullOrEmpty(data))
                {
                    desiredAccuracyInMeters_ = (float)Convert.ToDouble(data);
                }
            });
        updateDistanceInMetersField_ = panel.Find("DesiredAccuracyInMeters").GetComponent<InputField>();
        updateDistanceInMetersField_.text = updateDistanceInMeters_.ToString();
        updateDistanceInMetersField_.onEndEdit.AddListener((data) =>
            {
                if (!String.IsNullOrEmpty(data))
                {
                    updateDistanceInMeters_ = (float)Convert.ToDouble(data);
                }
            });

        accelerationField_ = panel.Find("Acceleration").GetComponent<Text>();
        compassField_ = panel.Find("Compass").GetComponent<Text>();
        gravityField_ = panel.Find("Gravity").GetComponent<Text>();

        // Each Subscribe starts a new run of Running, and disposing the subscription ends that
        // run. Reload depends on this to restart it.
        observable_ = Observable.FromCoroutine(Running);
        disposable_ = observable_.Subscribe();

        reload.onClick.AddListener(() =>
            {
                disposable_.Dispose();
                disposable_ = observable_.Subscribe();
            });

    }
}
