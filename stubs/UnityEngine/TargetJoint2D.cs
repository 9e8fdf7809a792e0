// Stand-in for UnityEngine.TargetJoint2D: a 2D joint pulling a body's anchor towards a target point (no physics is simulated).
namespace UnityEngine
{
    public class TargetJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }

        public Vector2 target { get; set; }

        public bool autoConfigureTarget { get; set; } = true;

        public float maxForce { get; set; } = 1000f;

        public float dampingRatio { get; set; } = 1f;

        public float frequency { get; set; } = 5f;
    }
}
