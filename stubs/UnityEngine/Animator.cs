// Stand-in for UnityEngine.Animator: parameters, and the state played with its time on the stand-in clock (nothing is animated; triggers lead nowhere without controller transitions).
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

        string stateName_ = string.Empty;
        int stateHash_;
        float stateTime_;
        float stamp_ = -1f;
        float speed_ = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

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

        void Advance()
        {
            float now = Now;
            if (stamp_ >= 0f) stateTime_ += (now - stamp_) * speed_;
            stamp_ = now;
        }

        AnimationClip StateClip
        {
            get {
                if (runtimeAnimatorController == null) return null;
                return runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && (c.name == stateName_ || StringToHash(c.name) == stateHash_));
            }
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
            if (float.IsNegativeInfinity(normalizedTime) && stateNameHash == stateHash_ && playedStates_.Contains(stateNameHash)) return;
            if (StringToHash(stateName_) != stateNameHash) stateName_ = string.Empty;
            stateHash_ = stateNameHash;
            playedStates_.Add(stateNameHash);
            AnimationClip clip = StateClip;
            stateTime_ = (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * (clip != null ? clip.length : 1f);
            stamp_ = Now;
        }

        public void Update(float deltaTime)
        {
            Advance();
            stateTime_ += deltaTime * speed_;
        }

        // The state of the given hash was played, or the controller has a clip of that name.
        public bool HasState(int layerIndex, int stateID)
        {
            if (playedStates_.Contains(stateID)) return true;
            return runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Any(c => c != null && (StringToHash(c.name) == stateID || StringToHash(LayerName + c.name) == stateID));
        }

        // A state with no clip lasts one second.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            AnimationClip clip = StateClip;
            float length = clip != null && clip.length > 0f ? clip.length : 1f;
            int fullPathHash = stateName_.Length > 0 ? StringToHash(LayerName + stateName_) : stateHash_;
            return new AnimatorStateInfo(stateHash_, fullPathHash, stateTime_ / length, length, clip != null && clip.isLooping);
        }

        public void SetTrigger(string name)
        {
            triggers_.Add(StringToHash(name));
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
