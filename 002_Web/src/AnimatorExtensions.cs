using System.Collections;
using UnityEngine;

/// <summary>
/// Animator helpers: state checks by name or hash, and coroutines that play a state and
/// wait for its end.
/// </summary>
public static class AnimatorExtensions {
    public static bool IsState(this Animator self, string stateName, int layerIndex = 0) {
        return self.GetCurrentAnimatorStateInfo(layerIndex).IsName(stateName);
    }

    public static bool IsState(this Animator self, int stateHash, int layerIndex = 0) {
        var info = self.GetCurrentAnimatorStateInfo(layerIndex);
        return info.shortNameHash == stateHash || info.fullPathHash == stateHash;
    }

    /// <summary>
    /// Plays the state to its end; then plays nextState when one is given.
    /// </summary>
    public static IEnumerator PlayUpdate(this Animator self, string stateName, string nextStateName = null) {
        self.Play(stateName, 0, 0f);
        // The state info shows the new state from the next frame.
        yield return null;
        while (self.IsState(stateName) && self.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
            yield return null;
        }
        if (nextStateName != null && !self.IsState(nextStateName)) {
            self.Play(nextStateName, 0, 0f);
        }
    }

    /// <summary>
    /// Waits until the animator has moved into the state and the state has ended.
    /// </summary>
    public static IEnumerator WaitForTransitAndEnd(this Animator self, string stateName) {
        yield return new WaitUntil(() => self.IsState(stateName));
        yield return new WaitUntil(() => self.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
    }

    /// <summary>
    /// Waits for the end of the state playing now.
    /// </summary>
    public static IEnumerator WaitForCurrentAnimation(this Animator self) {
        yield return null;
        yield return new WaitUntil(() => self.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
    }

    /// <summary>
    /// A copy of the controller at path, so changes to it stay with one animator.
    /// </summary>
    public static RuntimeAnimatorController LoadRuntimeAnimator(string path) {
        return Object.Instantiate(ResourceLoader.Load<RuntimeAnimatorController>(path));
    }
}
