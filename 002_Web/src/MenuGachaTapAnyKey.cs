/*
 * Reports a tap on release: IsTapAnyKey is true for one Update after a frame where a key was held
 * with tapping enabled and is no longer held.
 */
using UnityEngine;

public class MenuGachaTapAnyKey
{
    public MenuGachaTapAnyKey()
    {
        isTapEnable_	= false;
        isTapAnyKey_	= false;
        isPressAnyKey_	= false;
    }

    public bool IsTapAnyKey
    {
		get { return isTapAnyKey_; }
    }
    
    public void Update()
    {
        isTapAnyKey_	= (isPressAnyKey_ && !Input.anyKey);
        // The press flag is cleared every frame, so disabling taps also stops a held key from
        // counting.
        isPressAnyKey_	= false;
        if (isTapEnable_)
        {
            isPressAnyKey_ = Input.anyKey;
        }
    }
    
    public void SetTapEnable(bool isEnable)
    {
        isTapEnable_ = isEnable;
    }
    
    private bool isTapEnable_;
    private bool isTapAnyKey_;
    private bool isPressAnyKey_;
}
