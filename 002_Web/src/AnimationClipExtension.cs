/*
 * Extension methods that find when a named animation event fires in a clip, as seconds or as a
 * fraction of the clip length, returning -1 when the value cannot be found.
 */
using System.Linq;
using UnityEngine;

public static class AnimationClipExtension
{
    /// <summary>
    /// 指定したイベント名が呼ばれる時間を返す
    /// 見つからなければ-1を返す
    /// </summary>
    public static float GetCallbackTime(this AnimationClip clip, string callbackName)
    {
        // Takes the first event whose function name matches; later events with the same name are
        // ignored.
        var ev = clip.events.FirstOrDefault(e => e.functionName == callbackName);
        if (ev == null)
        {
            return -1;
        }

        return ev.time;
    }

    /// <summary>
    /// 指定したイベントが呼ばれる時間を0～1の間で返す
    /// 最後なら1を返す
    /// </summary>
    public static float GetCallbackNormalizedTime(this AnimationClip clip, string callbackName)
    {
        if (clip.length <= 0)
        {
            return -1;
        }

        var timeFromBegin = GetCallbackTime(clip, callbackName);
        if (timeFromBegin < 0)
        {
            return timeFromBegin;
        }

        // Example: an event at 0.5 s in a 2 s clip gives 0.25.
        return timeFromBegin / clip.length;
    }
}
