// Stand-in for UnityEngine.AudioClip: a sound's length and sample rate (no samples are kept).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }

        public int frequency { get; set; } = 44100;
    }
}
