// Stand-in for UnityEngine.TextureWrapMode: how a texture is sampled past its edges.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }
}
