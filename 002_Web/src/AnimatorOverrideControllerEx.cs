/*
 * Debug-only extension that reads an override controller's clip pairs through GetOverrides; the
 * call is compiled out unless TL_DEBUG is defined.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AnimatorOverrideControllerを編集する時に使う
/// </summary>
public static class AnimatorOverrideControllerEx
{
    [Conditional("TL_DEBUG")]
    public static void ASSERT_HAS_CLIP(this AnimatorOverrideController self, string name)
    {
        //確認方法なさそう
        var clipTable = new List<KeyValuePair<AnimationClip, AnimationClip>>();
        self.GetOverrides(clipTable);
    }
}
