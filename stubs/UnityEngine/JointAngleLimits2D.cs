// Stand-in for UnityEngine.JointAngleLimits2D: the angle range, in degrees, a hinge may turn through.
namespace UnityEngine
{
    public struct JointAngleLimits2D
    {
        public float min { get; set; }

        public float max { get; set; }
    }
}
