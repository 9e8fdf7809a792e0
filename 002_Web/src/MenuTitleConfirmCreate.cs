/*
 * Wraps the play-data creation dialog, which has a sign-up button and a take-over button. Each
 * button records its choice only while the selection is None, so the first press wins until a
 * caller reads SelectId and calls ClearSelect. SetActive plays the dialog's in or out animation,
 * and Destroy removes the dialog object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTitleConfirmCreate
{
    public enum Select
    {
        None,
        Create,
        TakeOver,
    }

    private MenuAnimatorObject object_;
    private Select selectId_;
    private starling.CachedGameObject cachedObj_ = new starling.CachedGameObject("UI/Title/PlayDateCreatingDialog");

    public MenuTitleConfirmCreate(Transform parent)
    {
        object_ = new MenuAnimatorObject(parent, cachedObj_.I, "PlayDateCreatingDialog");
        Transform contentSpace = object_.RootObject.transform.Find("ContentSpace");

        selectId_ = Select.None;
        Button signupButton = contentSpace.Find("BtnSignUp").GetComponent<Button>();
        Button inheritanceButton = contentSpace.Find("BtnInheritance").GetComponent<Button>();
        signupButton.onClick.AddListener(ButtonSignupCallback);
        inheritanceButton.onClick.AddListener(ButtonInheritanceCallback);
    }

    public void Destroy()
    {
        // After the first call object_ is null, so any later call returns at once.
        if (object_ == null)
        {
            return;
        }
        Object.Destroy(object_.RootObject);
        object_ = null;
    }

    public Select SelectId
    {
        get
        {
            return selectId_;
        }
    }
    public void ClearSelect()
    {
        selectId_ = Select.None;
    }

    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            object_.Animator.In();
        }
        else
        {
            object_.Animator.Out();
        }
    }

    private void ButtonSignupCallback()
    {
        // A press after a choice has been recorded is ignored, so a double tap cannot change the
        // answer.
        if (selectId_ != Select.None)
        {
            return;
        }
        selectId_ = Select.Create;
    }

    private void ButtonInheritanceCallback()
    {
        if (selectId_ != Select.None)
        {
            return;
        }
        selectId_ = Select.TakeOver;
    }
}
