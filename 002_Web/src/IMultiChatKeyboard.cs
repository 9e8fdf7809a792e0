/*
 * Reports whether the on-screen keyboard is shown and what screen area it covers. The Android
 * implementation reaches the current activity, its focused view and the input method service
 * through Java interop, all captured once in the constructor.
 */
using UnityEngine;

public interface IMultiChatKeyboard
{
    bool IsShow();
    Rect Area();
}

public class MultiChatKeyboardOnAndroid : IMultiChatKeyboard
{
    private AndroidJavaClass ajClass_;
    private AndroidJavaObject ajActivity_;
    private AndroidJavaObject ajView_;
    private AndroidJavaObject ajInputMethod_;

    public MultiChatKeyboardOnAndroid()
    {
        ajClass_ = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajActivity_ = ajClass_.GetStatic<AndroidJavaObject>("currentActivity");
        // The focused view is read only once, so later focus changes do not update ajView_.
        ajView_ = ajActivity_.Call<AndroidJavaObject>("getCurrentFocus");
        ajInputMethod_ = ajActivity_.Call<AndroidJavaObject>("getSystemService", "input_method");
    }

    public bool IsShow()
    {
        return ajInputMethod_.Call<bool>("isActive", ajView_);
    }

    public Rect Area()
    {
        AndroidJavaObject ajRect = new AndroidJavaObject("android.graphics.Rect");
        ajView_.Call("getWindowVisibleDisplayFrame", ajRect);

        int visibleHeight = ajRect.Call<int>("height");
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            // Keyboard height is the screen height minus the visible frame height: with a
            // 1920-pixel screen and a 1200-pixel visible frame, the rect starts at y 1200 and is
            // 720 high.
            int sizeH = Screen.height - visibleHeight;
            return new Rect(0, Screen.height - sizeH, Screen.width, sizeH);
        }
        // Orientations other than Portrait report an empty area.
        return new Rect(0, 0, 0, 0);
    }
}
