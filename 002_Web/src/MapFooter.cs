/*
 * Holds the map footer's button menu and character menu, and forwards per-frame updates, enable
 * events, touch settings and gauge-speed settings to them. It also plays the footer's own in/out
 * animation. Initialize must run before Update does any work, because it creates the character
 * menu and sets the flag that gates Update.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MapFooter : MonoBehaviour
{
    [SerializeField]
    private MapButtonMenu buttonMenu_ = new MapButtonMenu();
    /// <summary>
    /// Stays false until Initialize, so Update never touches the still-null character menu.
    /// </summary>
    private bool isValid_ = false;
    private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

    private Animator CachedAnimator { get { return cachedAnimator_.GetComponent(transform); } }
    public MapButtonMenu ButtonMenu { get { return buttonMenu_; } }
    public MapCharacterMenu CharacterMenu { get; private set; }

    /// <summary>
    /// Reads through CharacterMenu, so it can only be used after Initialize.
    /// </summary>
    public float RecoverLoopSeSec { get { return CharacterMenu.RecoverLoopSeSec; } }

    void Update()
    {
        if (!isValid_)
        {
            return;
        }

        ButtonMenu.Update();
        CharacterMenu.Update();
    }

    void OnEnable()
    {
        ButtonMenu.OnEnable();
    }

    public void Initialize(List<QuestCharacterData> characters)
    {
        buttonMenu_.Initialize(transform.Find("MapBtnGroup"));
        CharacterMenu = new MapCharacterMenu(transform.Find("PartyGroup/PartyLayout"), characters);
        isValid_ = true;
    }

    /// <summary>
    /// Does nothing when the animator is already entering or shown; otherwise the caller's
    /// coroutine waits on the In playback.
    /// </summary>
    public IEnumerator Show()
    {
        if (!CachedAnimator.IsState("Show") && !CachedAnimator.IsState("In"))
        {
            yield return CachedAnimator.PlayUpdate("In");
        }
    }

    public IEnumerator Hide()
    {
        if (!CachedAnimator.IsState("Hide") && !CachedAnimator.IsState("Out"))
        {
            yield return CachedAnimator.PlayUpdate("Out");
        }
    }

    /// <summary>
    /// True only in the settled Show state, not while In is still playing.
    /// </summary>
    public bool IsShow() { return CachedAnimator.IsState("Show"); }

    public void SetTouchEnable(bool enable)
    {
        ButtonMenu.SetTouchEnable(enable);
        CharacterMenu.SetTouchEnable(enable);
    }

    public void SetCharaGuageSpeed(float speed)
    {
        if (CharacterMenu != null)
        {
            CharacterMenu.SetCharaGuageSpeed(speed);
        }
    }

    public void SetDefaultCharaGuageSpeed()
    {
        if (CharacterMenu != null)
        {
            CharacterMenu.SetDefaultCharaGuageSpeed();
        }
    }
}
