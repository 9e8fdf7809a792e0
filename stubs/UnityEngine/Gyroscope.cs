// Stand-in for UnityEngine.Gyroscope: a gyroscope without a device; a resting phone, face up.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
        public Vector3 gravity { get; internal set; } = new Vector3(0f, 0f, -1f);
    }
}
