// Stand-in for UnityEngine.Animator: parameters, and the state played with its time on the stand-in clock, moved on by the controller's transitions and calling its clip's events (nothing is animated).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        const string LayerName = "Base Layer.";

        readonly HashSet<int> triggers_ = new HashSet<int>();
        readonly Dictionary<int, bool> bools_ = new Dictionary<int, bool>();
        readonly HashSet<int> playedStates_ = new HashSet<int>();

        [SerializeField] RuntimeAnimatorController controller_;
        string stateName_ = string.Empty;
        int stateHash_;
        float stateTime_;
        float eventTime_ = -1f;
        float stamp_ = -1f;
        float speed_ = 1f;

        // A new controller starts over, at its default state.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller_; }
            set {
                controller_ = value;
                triggers_.Clear();
                playedStates_.Clear();
                stateName_ = string.Empty;
                stateHash_ = 0;
                stateTime_ = 0f;
                eventTime_ = -1f;
            }
        }

        public AnimatorUpdateMode updateMode { get; set; }

        public float speed
        {
            get { return speed_; }
            set { Advance(); speed_ = value; }
        }

        // An animator starts once its object is active.
        public bool isInitialized
        {
            get { return gameObject.activeInHierarchy; }
        }

        // CRC-32 of the name's UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) {
                crc ^= b;
                for (int k = 0; k < 8; ++k) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        float Now
        {
            get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; }
        }

        RuntimeAnimatorController.Transition[] Transitions
        {
            get { return controller_ != null ? controller_.Transitions : new RuntimeAnimatorController.Transition[0]; }
        }

        bool InState(string name)
        {
            return name.Length == 0 || StringToHash(name) == stateHash_ || StringToHash(LayerName + name) == stateHash_;
        }

        AnimationClip StateClip
        {
            get {
                if (controller_ == null) return null;
                return controller_.animationClips.FirstOrDefault(c => c != null && (c.name == stateName_ || StringToHash(c.name) == stateHash_));
            }
        }

        float StateLength
        {
            get {
                AnimationClip clip = StateClip;
                return clip != null && clip.length > 0f ? clip.length : 1f;
            }
        }

        // Runs the clock to now (the engine loop does each frame), then the state's clip's events that its time has passed and the
        // transitions: a set trigger's (or a true bool's of that name) at once, a state's exit once it has played through.
        internal void Advance()
        {
            float now = Now;
            if (stamp_ >= 0f) stateTime_ += (now - stamp_) * speed_;
            stamp_ = now;
            if (controller_ != null && playedStates_.Count == 0 && controller_.DefaultState.Length > 0) Enter(controller_.DefaultState, 0f);
            for (int step = 0; step < 16; ++step) {
                FireEvents();
                var transition = Transitions.FirstOrDefault(t => InState(t.from) && t.trigger.Length > 0 && (triggers_.Contains(StringToHash(t.trigger)) || GetBool(t.trigger)));
                float carried = 0f;
                if (transition != null) {
                    triggers_.Remove(StringToHash(transition.trigger));
                } else {
                    transition = Transitions.FirstOrDefault(t => t.from.Length > 0 && InState(t.from) && t.trigger.Length == 0 && stateTime_ >= StateLength);
                    if (transition == null) return;
                    carried = stateTime_ - StateLength;
                }
                Enter(transition.to, carried);
            }
        }

        void Enter(string stateName, float stateTime)
        {
            stateName_ = stateName;
            stateHash_ = StringToHash(stateName);
            playedStates_.Add(stateHash_);
            stateTime_ = stateTime;
            eventTime_ = -1f;
        }

        // Each event once, as Unity calls it: the named method of the object's behaviours, given the event's parameter of the
        // method's one parameter's type.
        void FireEvents()
        {
            AnimationClip clip = StateClip;
            if (clip == null || stateTime_ <= eventTime_) return;
            var due = clip.events.Where(e => e.time > eventTime_ && e.time <= stateTime_).OrderBy(e => e.time).ToArray();
            eventTime_ = stateTime_;
            foreach (var e in due) EngineLoop.SendMessage(gameObject, e.functionName, null, SendMessageOptions.RequireReceiver, e.ParameterFor);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            stateName_ = stateName;
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        // Without a normalizedTime the state playing already goes on; another one starts from its beginning.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Advance();
            if (float.IsNegativeInfinity(normalizedTime) && stateNameHash == stateHash_ && playedStates_.Contains(stateNameHash)) return;
            if (StringToHash(stateName_) != stateNameHash) stateName_ = string.Empty;
            stateHash_ = stateNameHash;
            playedStates_.Add(stateNameHash);
            stateTime_ = (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * StateLength;
            eventTime_ = stateTime_ > 0f ? stateTime_ : -1f;
        }

        public void Update(float deltaTime)
        {
            Advance();
            stateTime_ += deltaTime * speed_;
            Advance();
        }

        // The state of the given hash was played, or the controller names it.
        public bool HasState(int layerIndex, int stateID)
        {
            if (playedStates_.Contains(stateID)) return true;
            if (controller_ == null) return false;
            var names = controller_.animationClips.Where(c => c != null).Select(c => c.name)
                .Concat(Transitions.Select(t => t.to)).Concat(Transitions.Select(t => t.from)).Append(controller_.DefaultState);
            return names.Any(n => n.Length > 0 && (StringToHash(n) == stateID || StringToHash(LayerName + n) == stateID));
        }

        // A state with no clip lasts one second.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            AnimationClip clip = StateClip;
            float length = StateLength;
            int fullPathHash = stateName_.Length > 0 ? StringToHash(LayerName + stateName_) : stateHash_;
            return new AnimatorStateInfo(stateHash_, fullPathHash, stateTime_ / length, length, clip != null && clip.isLooping);
        }

        public void SetTrigger(string name)
        {
            triggers_.Add(StringToHash(name));
            Advance();
        }

        public void ResetTrigger(string name)
        {
            triggers_.Remove(StringToHash(name));
        }

        public void SetBool(string name, bool value)
        {
            bools_[StringToHash(name)] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools_.TryGetValue(StringToHash(name), out value) && value;
        }
    }
}
