using System.Collections;
using UnityEngine;

/// <summary>
/// The game's GPS service over GpsImpl: the raw reading, its status and accuracy, and coroutines
/// that start the GPS and wait for a fix, asking the player to retry or go back when none comes.
/// </summary>
public class Geometry : MonoBehaviour
{
    public enum GpsInitResult
    {
        Success,
        Completion = Success,
        Failure,
    }

    public static readonly Location OtsukaLocation = new Location(35.731401, 139.728662);
    public static readonly Location Shinjuku = new Location(35.690921, 139.700258);
    public static readonly Location Shinagawa = new Location(35.628471, 139.738760);
    /// <summary>
    /// The fixed base of the keyboard-driven GPS (GpsImplWin).
    /// </summary>
    public static readonly Location JallavikLocation = OtsukaLocation;

    const string errorTitleId_ = "GpsErrorDiagTitle";
    const string errorMessageId_ = "GpsErrorDiagMsg";

    public static LocationServiceStatus Status
    {
        get { return Singleton<GpsImpl>.Instance.CurrentStatus; }
    }

    public static bool LocationAvailable
    {
        get { return Status == LocationServiceStatus.Running; }
    }

    public static bool IsEnabledByUser
    {
        get { return Singleton<GpsImpl>.Instance.IsEnabledByUser; }
    }

    /// <summary>
    /// The horizontal error in metres.
    /// </summary>
    public static float LocationAccuracy
    {
        get { return Singleton<GpsImpl>.Instance.HorizontalAccuracy; }
    }

    public static LocationServiceStatus LastRawLocation(out Location location)
    {
        location = Singleton<GpsImpl>.Instance.LastLocation;
        return Status;
    }

    public static bool IsValidLocation(Location? location)
    {
        return location.HasValue && !location.Value.IsNull()
            && Mathf.Abs((float)location.Value.latitude_) <= 90f && Mathf.Abs((float)location.Value.longitude_) <= 180f;
    }

    /// <summary>
    /// Starts the GPS when it is not running and waits up to timeout seconds for it to run.
    /// </summary>
    public static IEnumerator WaitUntilGpsAvaiable(float timeout)
    {
        if (!LocationAvailable) Singleton<GpsImpl>.Instance.Start();
        yield return new WaitUntilWithTimeLimit(() => LocationAvailable, timeout);
    }

    /// <summary>
    /// Waits for a fix within allowErrorMeter (any accuracy when negative). Without one in
    /// timeout seconds the player chooses retry (wait again) or back (Failure).
    /// </summary>
    public static IEnumerator WaitForInitGpsWithDialog(Ref<GpsInitResult> result, Ref<Location> location, float timeout, string retryTextId, string backTextId, int allowErrorMeter = -1)
    {
        var got = new Ref<bool>();
        yield return WaitForGetGpsWithDialog(timeout, location, got, retryTextId, backTextId, allowErrorMeter);
        result.Set(got.V ? GpsInitResult.Success : GpsInitResult.Failure);
    }

    public static IEnumerator WaitForGetGpsWithDialog(float timeout, Ref<Location> location, Ref<bool> result, string retryTextId = "RetryDiagBtnText", string backTextId = "BackTitleDiagBtnText", int allowErrorMeter = -1)
    {
        while (true)
        {
            yield return WaitUntilGpsAvaiable(timeout);
            if (allowErrorMeter >= 0)
            {
                yield return new WaitUntilWithTimeLimit(() => LocationAccuracy <= allowErrorMeter, timeout);
            }

            Location latlon;
            if (LastRawLocation(out latlon) == LocationServiceStatus.Running && (allowErrorMeter < 0 || LocationAccuracy <= allowErrorMeter))
            {
                location.Set(latlon);
                result.Set(true);
                yield break;
            }

            bool retry = false;
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNoWithId(
                errorTitleId_, errorMessageId_, (int index) => { retry = index == TopDialog.YesIndex; }, retryTextId, backTextId);
            if (!retry)
            {
                result.Set(false);
                yield break;
            }
        }
    }
}
