// Stand-in for UnityEngine.WaitForSeconds: a coroutine waits this long on the scaled stand-in clock.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds_;

        public WaitForSeconds(float seconds) { seconds_ = seconds; }
    }
}
