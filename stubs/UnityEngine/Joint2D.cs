// Stand-in for UnityEngine.Joint2D: the base of the 2D joints, tying a body to another (no physics is simulated).
namespace UnityEngine
{
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }
}
