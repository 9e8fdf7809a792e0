// Stand-in for UnityEngine.LocationService: a location service without a device; its state and fix are set by the GPS stand-in.
namespace UnityEngine
{
    public class LocationService
    {
        public bool isEnabledByUser { get; internal set; } = true;
        public LocationServiceStatus status { get; internal set; }
        public LocationInfo lastData { get; internal set; }

        public void Start(float desiredAccuracyInMeters = 10f, float updateDistanceInMeters = 10f)
        {
            status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }
}
