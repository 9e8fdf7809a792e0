/*
 * Makes a footer toggle behave as a one-shot button. Turning it on resets it to off right away and
 * starts a coroutine. That coroutine runs the constructor's action, after a leave prompt if a
 * multiplayer room is valid.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuFooterGachaButton
{
    private Transform parent_;
    
    private Toggle toggle_;
    private Animator animator_;
    private Action action_ = null;

    public MenuFooterGachaButton(Transform parent, Action action)
    {
        this.parent_ = parent;
        action_ = action;

        GameObject isOnObj = this.parent_.Find("IsOn").gameObject;
        // This class never shows the IsOn marker again, since the toggle is flipped back off
        // during the same callback.
        isOnObj.SetActive(false);

        toggle_ = this.parent_.GetComponent<Toggle>();
        toggle_.onValueChanged.AddListener(this.ToggleGachaCallback);
        animator_ = toggle_.GetComponent<Animator>();

        var toggleEvent = toggle_.GetComponent<ToggleEventComponent>();
        toggleEvent.IsCallSe = false;
    }

    private void ToggleGachaCallback(bool isTrue)
    {
        animator_.SetTrigger("Off");
        if (!isTrue)
        {
            return;
        }
        // Resetting isOn calls this handler again with false. That call only fires the "Off"
        // trigger and returns, so each press starts the coroutine once.
        toggle_.isOn = false;

        MenuCoroutineComponent component = parent_.gameObject.AddComponent<MenuCoroutineComponent>();

        component.SetCoroutine(new MenuCoroutineFunc(ButtonAction));
    }
    IEnumerator ButtonAction()
    {
        // Without a valid room, the default of 1 lets the action run. Any other selection from
        // LeaveAction skips it.
        int selNo = 1;

        if (MenuMultiPlayRoom.IsValid)
        {
            yield return MenuMultiPlayRoom.LeaveAction((select) => { selNo = select; });
        }

        if (selNo == 1)
        {
            action_();
        }
    }
}
