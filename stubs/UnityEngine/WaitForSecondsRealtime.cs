// Stand-in for UnityEngine.WaitForSecondsRealtime: a coroutine waits this long in real time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until_ = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until_ < 0f) until_ = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until_) return true;
                until_ = -1f;
                return false;
            }
        }
    }
}
