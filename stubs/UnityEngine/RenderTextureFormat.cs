// Stand-in for UnityEngine.RenderTextureFormat: the pixel layouts of a render texture.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }
}
