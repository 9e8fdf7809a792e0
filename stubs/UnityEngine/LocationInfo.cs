// Stand-in for UnityEngine.LocationInfo: one position fix; the GPS stand-in fills it in.
namespace UnityEngine
{
    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public float verticalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }
}
