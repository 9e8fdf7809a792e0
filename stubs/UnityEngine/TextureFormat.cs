// Stand-in for UnityEngine.TextureFormat: the pixel layouts the game asks for.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }
}
