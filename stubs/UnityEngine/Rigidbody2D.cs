// Stand-in for UnityEngine.Rigidbody2D: a 2D body's settings (no physics is simulated).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Here mass ignores this; Unity then derives mass from colliders.
        /// </summary>
        public bool useAutoMass { get; set; }

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public float gravityScale { get; set; } = 1f;

        public bool isKinematic { get; set; }

        public RigidbodyInterpolation2D interpolation { get; set; }

        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;

        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
    }
}
