/*
 * Wraps the platform keyboard: outside the editor it uses the Android implementation, and in the
 * editor it reports no keyboard and an empty area.
 */
using UnityEngine;

public class MultiChatKeyboard
{
    private IMultiChatKeyboard chatKeyboard_;

    public MultiChatKeyboard()
    {
        chatKeyboard_ = null;
        if (!Application.isEditor) { chatKeyboard_ = new MultiChatKeyboardOnAndroid(); }
    }

    public bool IsShow()
    {
        if (chatKeyboard_ == null) { return false; }
        return chatKeyboard_.IsShow();
    }

    public Rect Area()
    {
        if (chatKeyboard_ == null) { return new Rect(0, 0, 0, 0); }
        return chatKeyboard_.Area();
    }
}
