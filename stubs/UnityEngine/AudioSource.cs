// Stand-in for UnityEngine.AudioSource: a clip's playback, scheduled start and end and position on the audio clock (no sound is made).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing_;
        bool paused_;
        double playStart_;
        double scheduledEnd_ = double.PositiveInfinity;
        float offset_;

        public AudioClip clip { get; set; }

        /// <summary>
        /// The value is stored as given, and nothing limits its range here; Unity clamps volume to
        /// 0 to 1.
        /// </summary>
        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        static double Now
        {
            get { return AudioSettings.dspTime; }
        }

        // Seconds played since the clip's start, before it wraps or ends.
        float Position
        {
            get { return paused_ ? offset_ : (float)System.Math.Max(0.0, Now - playStart_); }
        }

        bool Ended
        {
            get {
                return clip == null || Now >= scheduledEnd_
                    || (!loop && Position >= clip.length);
            }
        }

        // Playing, or waiting for its scheduled start.
        public bool isPlaying
        {
            get { return playing_ && !paused_ && !Ended; }
        }

        public float time
        {
            get {
                if (!playing_ || Ended || clip == null || clip.length <= 0f) return playing_ ? 0f : offset_;
                return loop ? Position % clip.length : Position;
            }
            set {
                if (playing_ && !paused_ && !Ended) playStart_ = Now - value;
                else offset_ = value;
            }
        }

        public void Play()
        {
            PlayScheduled(Now);
        }

        public void PlayScheduled(double time)
        {
            playing_ = true;
            paused_ = false;
            playStart_ = time - offset_;
            offset_ = 0f;
            scheduledEnd_ = double.PositiveInfinity;
        }

        public void SetScheduledEndTime(double time)
        {
            scheduledEnd_ = time;
        }

        public void Stop()
        {
            playing_ = false;
            paused_ = false;
            offset_ = 0f;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            offset_ = Position;
            paused_ = true;
        }

        public void UnPause()
        {
            if (!paused_) return;
            paused_ = false;
            playStart_ = Now - offset_;
            offset_ = 0f;
        }
    }
}
