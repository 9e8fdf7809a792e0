// Stand-in for UnityEngine.AnimationEvent: a named call at a time in an animation clip.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }
    }
}
