// Stand-in for UnityEngine.ParticleSystem: play state, playback time on the stand-in clock and the module settings (no particles are drawn).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // A curve that the game only reads as a constant or a min/max range.
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constantMax = constant;
            }

            public float constant
            {
                get { return constantMax; }
                set { constantMin = constantMax = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        // Like Unity's modules, a copy writes through to its particle system.
        public struct MainModule
        {
            readonly ParticleSystem system_;

            internal MainModule(ParticleSystem system)
            {
                system_ = system;
            }

            public bool loop
            {
                get { return system_.loop_; }
                set { system_.loop_ = value; }
            }

            public float duration
            {
                get { return system_.duration_; }
            }

            public MinMaxCurve startLifetime
            {
                get { return system_.startLifetime_; }
                set { system_.startLifetime_ = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return system_.startDelay_; }
                set { system_.startDelay_ = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system_.startColor_; }
                set { system_.startColor_ = value; }
            }

            public float simulationSpeed
            {
                get { return system_.simulationSpeed_; }
                set { system_.Advance(); system_.simulationSpeed_ = value; }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system_;

            internal EmissionModule(ParticleSystem system)
            {
                system_ = system;
            }

            public bool enabled
            {
                get { return system_.emissionEnabled_; }
                set { system_.emissionEnabled_ = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return system_.rateOverTime_; }
                set { system_.rateOverTime_ = value; }
            }
        }

        bool loop_ = true;
        float duration_ = 5f;
        MinMaxCurve startLifetime_ = 5f;
        MinMaxCurve startDelay_ = 0f;
        MinMaxGradient startColor_ = Color.white;
        float simulationSpeed_ = 1f;
        bool emissionEnabled_ = true;
        MinMaxCurve rateOverTime_ = 10f;

        // Plays on awake, as Unity's default; the clock is read from the first use on.
        bool playing_ = true;
        float time_;
        float stamp_ = -1f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // Seconds into the cycle: it wraps at duration when looping and stops there otherwise.
        public float time
        {
            get { Advance(); return loop_ ? time_ % duration_ : Mathf.Min(time_, duration_); }
            set { Advance(); time_ = value; }
        }

        void Advance()
        {
            float now = Time.time;
            if (stamp_ >= 0f && playing_) time_ += (now - stamp_) * simulationSpeed_;
            stamp_ = now;
        }

        public void Play()
        {
            Advance();
            if (!playing_ || !IsAlive()) time_ = 0f;
            playing_ = true;
        }

        public void Stop()
        {
            Advance();
            playing_ = false;
        }

        // Removes the particles shown; nothing is shown.
        public void Clear()
        {
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            Advance();
            time_ = restart ? t : time_ + t;
            playing_ = false;
        }

        // A looping system lives while it plays; a single cycle also until its last particles have died.
        public bool IsAlive()
        {
            Advance();
            return playing_ && (loop_ || time_ < startDelay_.constant + duration_ + startLifetime_.constant);
        }
    }
}
