// Stand-in for UnityEngine.RuntimeInitializeLoadType: when a [RuntimeInitializeOnLoadMethod] method runs.
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
    }
}
