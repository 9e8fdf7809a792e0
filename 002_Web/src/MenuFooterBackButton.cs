/*
 * Wraps a footer back button around a single current action that a click runs, but only while
 * SetEnable has left it enabled. Callers can replace that action outright with RegisterAction, or
 * nest actions with PushAction and PopAction, which save and restore earlier ones on a stack.
 * SetInteractable and IsAnimate work directly on the underlying button and its Animator.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class MenuFooterBackButton
{
    private ExButton button_;

    private Action action_;

    private Animator animator_;

    private bool isEnable_;
    
    private Stack<Action> evacuatedAction_ = new Stack<Action>();

    public MenuFooterBackButton(Transform root)
    {
        button_ = root.GetComponent<ExButton>();
        button_.SetButtonSE(ExButton.SEType.Cancel);
        button_.onClick.AddListener(ButtonCallback);

        animator_ = button_.GetComponent<Animator>();

        action_ = null;

        this.SetEnable(true);
    }

    private void ButtonCallback()
    {
        // This flag is separate from the button's interactable state, so clicks can be ignored
        // while the button still looks active.
        if (!isEnable_)
        {
            return;
        }

        if (action_ != null)
        {
            action_();
        }
    }

    public void RegisterAction(Action action)
    {
        action_ = action;
        // Clearing the stack here means a later PopAction sets the action to null instead of
        // restoring anything pushed before the register.
        evacuatedAction_.Clear();
    }
    public void PushAction(Action action)
    {
        // A null current action is not stacked, so popping afterwards restores the last non-null
        // action saved earlier, or null if none.
        if(action_ != null)
        {
            evacuatedAction_.Push(action_);
        }
        action_ = action;
    }
    public void PopAction()
    {
        if(evacuatedAction_.Count > 0)
        {
            action_ = evacuatedAction_.Pop();
        }
        else
        {
            action_ = null;
        }
    }
    public void SetInteractable(bool isTrue)
    {
        button_.interactable = isTrue;
    }
    public bool IsInteractable()
    {
        return button_.interactable;
    }
    public bool IsAnimate(string name)
    {
        return animator_.GetCurrentAnimatorStateInfo(0).IsName(name);
    }
    public void SetEnable(bool isEnable)
    {
        isEnable_ = isEnable;
    }
}
