// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller's clips (one per state of the same name), its default state and its transitions.
using System;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // The stand-in's own form of a controller transition: from a state ("" for any state) to another, when the
        // trigger is set (or a bool parameter of that name is true), or, with no trigger, when the state has played once through.
        [Serializable]
        public class Transition
        {
            public string from = string.Empty;
            public string trigger = string.Empty;
            public string to = string.Empty;
        }

        [SerializeField] AnimationClip[] animationClips_ = new AnimationClip[0];
        [SerializeField] string defaultState_ = string.Empty;
        [SerializeField] Transition[] transitions_ = new Transition[0];

        public virtual AnimationClip[] animationClips
        {
            get { return animationClips_; }
        }

        internal virtual string DefaultState
        {
            get { return defaultState_; }
        }

        internal virtual Transition[] Transitions
        {
            get { return transitions_; }
        }
    }
}
