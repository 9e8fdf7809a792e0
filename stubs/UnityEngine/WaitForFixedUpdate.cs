// Stand-in for UnityEngine.WaitForFixedUpdate: a coroutine resumes in the next frame.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
