// Stand-in for UnityEngine.AudioClip: a sound's length and sample rate (no samples are kept).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float length_;
        [SerializeField] int frequency_ = 44100;

        public float length
        {
            get { return length_; }
        }

        public int frequency
        {
            get { return frequency_; }
        }
    }
}
