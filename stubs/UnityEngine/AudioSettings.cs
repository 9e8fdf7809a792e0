// Stand-in for UnityEngine.AudioSettings: the audio clock, here the stand-in's unscaled clock.
namespace UnityEngine
{
    public static class AudioSettings
    {
        public static double dspTime
        {
            get { return Time.unscaledTime; }
        }
    }
}
