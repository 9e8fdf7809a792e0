// Stand-in for UnityEngine.HingeJoint2D: a 2D joint turning about a point, within limits (no physics is simulated).
namespace UnityEngine
{
    public class HingeJoint2D : Joint2D
    {
        public bool autoConfigureConnectedAnchor { get; set; } = true;

        public bool useLimits { get; set; }

        public JointAngleLimits2D limits { get; set; }
    }
}
