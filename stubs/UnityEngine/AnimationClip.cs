// Stand-in for UnityEngine.AnimationClip: an animation's length, looping and events (nothing is animated).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] float length_ = 1f;
        [SerializeField] bool isLooping_;
        [SerializeField] AnimationEvent[] events_ = new AnimationEvent[0];

        public float length
        {
            get { return length_; }
        }

        public bool isLooping
        {
            get { return isLooping_; }
        }

        public AnimationEvent[] events
        {
            get { return events_; }
        }
    }
}
