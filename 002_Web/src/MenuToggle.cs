/*
 * Wraps a UI Toggle together with its Animator, an Animator on the Toggle's child "IsOn" and a
 * ToggleEventComponent on the Toggle's object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// トグル制御
/// </summary>
public class MenuToggle
{
    public MenuToggle(Toggle toggle, Animator animator)
    {
        Toggle = toggle;
        Animator = animator;
        // The constructor expects a child named "IsOn" under the Toggle's transform.
        IsOnAnimator = Toggle.transform.Find("IsOn").GetComponent<Animator>();
        ToggleEvent = Toggle.GetComponent<ToggleEventComponent>();
    }

    public Toggle Toggle { get; private set; }
    public Animator Animator { get; private set; }
    public Animator IsOnAnimator { get; private set; }
    public ToggleEventComponent ToggleEvent { get; private set; }

    public bool IsOn
    {
        get
        {
            return Toggle.isOn;
        }
        set
        {
            // Writing isOn on a Unity Toggle raises its onValueChanged when the value actually
            // changes.
            Toggle.isOn = value;
        }
    }

    /// <summary>
    /// Raises the custom on/off event directly without changing the Toggle's state.
    /// </summary>
    public void InvokeToggleEvent(bool isOn)
    {
        if (isOn) { ToggleEvent.OnEvent.Invoke(); }
        else { ToggleEvent.OffEvent.Invoke(); }
    }
}
