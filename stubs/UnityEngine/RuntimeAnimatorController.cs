// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller's clips, one per state of the same name.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        [SerializeField] AnimationClip[] animationClips_ = new AnimationClip[0];

        public virtual AnimationClip[] animationClips
        {
            get { return animationClips_; }
        }
    }
}
