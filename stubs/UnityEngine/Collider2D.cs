// Stand-in for UnityEngine.Collider2D: the base of the 2D colliders (no physics is simulated).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }
}
