// Stand-in for UnityEngine.Assertions.Assert: imported by the game; only the namespace is needed.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
