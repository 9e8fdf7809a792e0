// Stand-in for UnityEngine.CollisionDetectionMode2D: how a 2D body's collisions are found.
namespace UnityEngine
{
    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }
}
