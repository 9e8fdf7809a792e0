// Stand-in for UnityEngine.RigidbodySleepMode2D: when a 2D body may sleep.
namespace UnityEngine
{
    public enum RigidbodySleepMode2D
    {
        NeverSleep,
        StartAwake,
        StartAsleep
    }
}
