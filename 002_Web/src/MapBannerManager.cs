/*
 * Shows the map's one-shot start, clear and failed banners as animations and toggles the
 * persistent map-creating banner. Play disables the EventSystem while a banner runs, blocking UI
 * input, and afterwards restores whatever enabled state it had before.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapBannerManager : SingletonBehaviour<MapBannerManager>
{
    public enum BannerType
    {
        Creating,
        Start,
        Clear,
        Failed,
    }

    [SerializeField] private Animator clearBanner_;
    [SerializeField] private Animator failedBanner_;
    [SerializeField] private Animator startBanner_;
    [SerializeField] private Animator mapCreatingBanner_;
    private CachedComponentFinder<EventSystem> cachedEv_
        = new CachedComponentFinder<EventSystem>(string.Empty);

    private EventSystem CachedEv
    {
        get { return cachedEv_.Find(); }
    }

    /// <summary>
    /// All banners start hidden. They are shown only by the Show methods.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        clearBanner_.gameObject.SetActive(false);
        failedBanner_.gameObject.SetActive(false);
        startBanner_.gameObject.SetActive(false);
        mapCreatingBanner_.gameObject.SetActive(false);
    }

    /// <summary>
    /// The fanfare is started before the banner and is not waited on.
    /// </summary>
    public IEnumerator ShowClearBanner()
    {
        AudioManager.PlayMe(Me.MClearfanfare);
        yield return Play(clearBanner_);
    }

    public IEnumerator ShowStartBanner()
    {
        yield return Play(startBanner_);
    }

    public IEnumerator ShowFailedBanner()
    {
        AudioManager.PlayMe(Me.MGameover);
        yield return Play(failedBanner_);
    }

    public void ShowMapCreatingBanner()
    {
        mapCreatingBanner_.gameObject.SetActive(true);
    }

    public void HideMapCreatingBanner()
    {
        mapCreatingBanner_.gameObject.SetActive(false);
    }

    private IEnumerator Play(Animator anim)
    {
        // Stays null when no EventSystem was found, so the restore step below is skipped in that
        // case.
        var before = default(bool?);
        if (CachedEv)
        {
            before = CachedEv.enabled;
            CachedEv.enabled = false;
        }

        if (anim == null)
        {
            Log.Error("Animator is Nothing");
        }
        else
        {
            anim.gameObject.SetActive(true);
            // Waits a frame after activation before restarting the "State" state from time 0.
            yield return null;
            anim.Play("State", 0, 0);
            yield return null;
            // The animation has finished when normalizedTime reaches 1. The banner is then hidden
            // again.
            yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);

            anim.gameObject.SetActive(false);
        }

        // Restores the earlier enabled state rather than forcing it on, so an EventSystem that was
        // already disabled stays disabled.
        if (CachedEv && before.HasValue)
        {
            CachedEv.enabled = before.Value;
        }
    }
}
