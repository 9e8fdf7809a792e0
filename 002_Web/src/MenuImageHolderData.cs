/*
 * Result slot for one image request. It holds the sprite once SetImage is called, and as a
 * CustomYieldInstruction a coroutine can yield on it until then.
 */
using UnityEngine;

public class MenuImageHolderData : CustomYieldInstruction
{
    public MenuImageHolderData() : base()
    {
        image_ = null;
        isSetImage_ = false;
    }

    public Sprite Image { get { return image_; } }
    public bool IsSetImage { get { return isSetImage_; } }
    /// <summary>
    /// Waiting ends on SetImage even when the sprite given is null.
    /// </summary>
    public override bool keepWaiting { get { return !IsSetImage; } }

    public void SetImage(Sprite image)
    {
        image_ = image;
        isSetImage_ = true;
    }

    private Sprite image_;
    private bool isSetImage_;
}
