/*
 * Shows or hides a network-activity indicator by firing In and Out triggers on an Animator found
 * in the singleton's children. SetActive skips a trigger when the animator is already in, or
 * entering, the requested state. IndicatorRequest shows the indicator when constructed and hides
 * it on Dispose, so it can be used with a using block.
 */
using UnityEngine;

/// <summary>
/// 通信中の旨を表示する.
/// </summary>
public class NetworkIndicator : SingletonBehaviour<NetworkIndicator>
{
    private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

    /// <summary>
    /// 表示状態.
    /// </summary>
    public static bool IsShow
    {
        get
        {
            // Reports false when no instance exists; otherwise any state but Hide counts as shown,
            // including In and Out.
            return SingletonBehaviour<NetworkIndicator>.IsValid == false ? false: !SingletonBehaviour<NetworkIndicator>.Instance.CachedAnimator.IsState("Hide");
        }
    }

    /// <summary>
    /// インジケータのアニメーター.
    /// </summary>
    private Animator CachedAnimator
    {
        get
        {
            return this.cachedAnimator_.GetComponentInChildren(base.transform);
        }
    }

    /// <summary>
    /// 表示.
    /// </summary>
    /// <param name="isActive">表示ならばtrue.</param>
    public static void SetActive(bool isActive)
    {
        if (!SingletonBehaviour<NetworkIndicator>.IsValid)
        {
            return;
        }
        if (isActive)
        {
            if (!SingletonBehaviour<NetworkIndicator>.Instance.CachedAnimator.IsState("In") && !SingletonBehaviour<NetworkIndicator>.Instance.CachedAnimator.IsState("Show"))
            {
                SingletonBehaviour<NetworkIndicator>.Instance.CachedAnimator.SetTrigger("In");
            }
        }
        else if (!SingletonBehaviour<NetworkIndicator>.Instance.CachedAnimator.IsState("Out") && !SingletonBehaviour<NetworkIndicator>.Instance.CachedAnimator.IsState("Hide"))
        {
            SingletonBehaviour<NetworkIndicator>.Instance.CachedAnimator.SetTrigger("Out");
        }
    }

    public static IndicatorRequest Request()
    {
        return new IndicatorRequest();
    }

    protected override void OnAwake()
    {
    }

    /// <summary>
    /// No count of open requests is kept, so disposing any request hides the indicator even if
    /// another is still open.
    /// </summary>
    public class IndicatorRequest : System.IDisposable
    {
        public IndicatorRequest()
        {
            NetworkIndicator.SetActive(true);
        }

        public void Dispose()
        {
            NetworkIndicator.SetActive(false);
        }
    }
}
