// Stand-in for UnityEngine.KeyCode: keyboard keys (the ones the game names).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        A = 97,
        L = 108,
    }
}
