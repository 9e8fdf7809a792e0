// Stand-in for UnityEngine.AnimationClip: an animation's name, length, looping and events (nothing is animated).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;

        public bool isLooping { get; set; }

        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }
}
