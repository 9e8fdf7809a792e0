/*
 * Singleton animator driver. On awake it jumps to the Hide state. SetAnimation fires a trigger
 * named after an AnimationType value and waits until the state of the same name on layer 0 has
 * played through once. It does nothing when no valid instance exists.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 八咫鏡
/// </summary>
public class Yatanokagami : SingletonBehaviour<Yatanokagami>
{
    /// <summary>
    /// アニメーション種類
    /// </summary>
    public enum AnimationType
    {
        Home,
        Battle,
        Map,
        Hide,
        ClearWave,
        GameOver,
    }

    private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

    public Animator CachedAnimator { get { return cachedAnimator_.GetComponent(transform); } }

    protected override void OnAwake()
    {
        base.OnAwake();

        CachedAnimator.Play("Hide");
    }

    public static IEnumerator SetAnimation(AnimationType type)
    {
        if (IsValid)
        {
            yield return Instance.SetAnimationImpl(type);
        }
    }

    private IEnumerator SetAnimationImpl(AnimationType type)
    {
        CachedAnimator.SetTrigger(type.ToString());
        // Waits one frame so the trigger can start its transition before the state is polled.
        yield return null;
        int nameHash = Animator.StringToHash(type.ToString());
        yield return new WaitWhile(() =>
        {
            var info = CachedAnimator.GetCurrentAnimatorStateInfo(0);
            // Keeps waiting while another state is current or the named state is below
            // normalizedTime 1, so trigger and state names must both match the enum value.
            return info.shortNameHash != nameHash || info.normalizedTime < 1;
        });
    }
}
