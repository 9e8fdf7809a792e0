// Stand-in for UnityEngine.BoxCollider2D: a rectangular 2D collider (no physics is simulated).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
}
