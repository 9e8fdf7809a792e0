// Stand-in for UnityEngine.FullScreenMovieControlMode: how a full-screen movie may be controlled.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }
}
