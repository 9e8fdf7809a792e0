// Stand-in for UnityEngine.Compass: a compass without a device; its readings are set by the GPS stand-in.
namespace UnityEngine
{
    public class Compass
    {
        public bool enabled { get; set; }
        public float magneticHeading { get; internal set; }
        public Vector3 rawVector { get; internal set; }
        public double timestamp { get; internal set; }
    }
}
