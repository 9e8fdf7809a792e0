// Stand-in for UnityEngine.Rendering.IndexFormat: imported by the game (DebugGrid.cs); only the namespace is needed.
namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }
}
