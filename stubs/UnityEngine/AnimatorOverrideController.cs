// Stand-in for UnityEngine.AnimatorOverrideController: a controller that swaps clips of another one by the original clip's name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides_ = new Dictionary<string, AnimationClip>();

        [SerializeField] RuntimeAnimatorController runtimeAnimatorController_;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return runtimeAnimatorController_; }
            set { runtimeAnimatorController_ = value; }
        }

        AnimationClip[] OriginalClips
        {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; }
        }

        // The override of the clip of that name, else the clip itself.
        public AnimationClip this[string name]
        {
            get {
                AnimationClip clip;
                if (overrides_.TryGetValue(name, out clip) && clip != null) return clip;
                return OriginalClips.FirstOrDefault(c => c != null && c.name == name);
            }
            set { overrides_[name] = value; }
        }

        internal override string DefaultState
        {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.DefaultState : string.Empty; }
        }

        internal override Transition[] Transitions
        {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.Transitions : new Transition[0]; }
        }

        public override AnimationClip[] animationClips
        {
            get { return OriginalClips.Select(c => this[c.name]).ToArray(); }
        }

        // One pair per original clip: the clip and its override, null where there is none.
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            foreach (var clip in OriginalClips) {
                AnimationClip overrideClip;
                overrides_.TryGetValue(clip.name, out overrideClip);
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, overrideClip));
            }
        }
    }
}
