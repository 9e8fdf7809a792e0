/*
 * Routes a Toggle's isOn state to OnEvent or OffEvent and plays a sound effect for each. When
 * IsCallSe is false it instead resets the animator's On or Off trigger. OnPointerUp pushes a
 * Highlighted animator to Off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ToggleEventComponent : MonoBehaviour, IPointerUpHandler
{
    [SerializeField]
    UnityEvent onEvent_ = new UnityEvent();
    [SerializeField]
    UnityEvent offEvent_ = new UnityEvent();
    public UnityEvent OnEvent
    {
        get { return onEvent_; }
    }
    public UnityEvent OffEvent
    {
        get { return offEvent_; }
    }
    private Toggle toggle_ = null;
    private Animator toggleAnimator_ = null;
    /// <summary>
    /// False until Start sets it true, so a value set before Start is overwritten.
    /// </summary>
    public bool IsCallSe { get; set; }
    // Use this for initialization
    void Start()
    {
        toggle_ = GetComponent<Toggle>();
        toggleAnimator_ = GetComponent<Animator>();//アニメーション無しならNULL
        // Runs before the sound listeners are added, so the initial state fires the events
        // silently.
        ToggleEvent();
        IsCallSe = true;
        onEvent_.AddListener(CallOnSe);
        offEvent_.AddListener(CallOffSe);
    }
    public void ToggleEvent()
    {
        if (toggle_ == null) return;
        // A non-interactable toggle fires neither event.
        if (!toggle_.IsInteractable()) return;
        var value = toggle_.isOn ? onEvent_ : offEvent_;
        value.Invoke();
    }
    void CallOnSe()
    {
        if (!IsCallSe)
        {
            if (toggleAnimator_ != null)
            {
                toggleAnimator_.ResetTrigger("On");
            }
            return;
        }
        // Within a group, the sound plays only when this toggle is found among the group's active
        // toggles.
        if (toggle_.group != null)
        {
            if (toggle_.group.ActiveToggles().FindIndex(toggle_) < 0) return;
        }
        AudioManager.PlaySe("SOk", -1);
    }
    void CallOffSe()
    {
        if (!IsCallSe)
        {
            if (toggleAnimator_ != null)
            {
                toggleAnimator_.ResetTrigger("Off");
            }
            return;
        }
        if (toggle_.group != null)
        {
            if (toggle_.group.ActiveToggles().FindIndex(toggle_) < 0) return;
        }
        AudioManager.PlaySe("SCancel", -1);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Applies only to interactable toggles with an Animator. When IsState reports Highlighted,
        // pending triggers are cleared and Off is set.
        if (toggleAnimator_ != null && toggle_.IsInteractable())
        {
            if (toggleAnimator_.IsState("Highlighted", 0))
            {
                toggleAnimator_.ResetTrigger("Highlighted");
                toggleAnimator_.ResetTrigger("Pressed");
                toggleAnimator_.ResetTrigger("Normal");
                toggleAnimator_.SetTrigger("Off");
            }            
        }
    }
}
