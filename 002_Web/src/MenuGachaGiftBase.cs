/*
 * Builds and sequences a three-part reveal for one gacha result: a character object at one anchor,
 * and logo and name objects at another. Create instantiates all three and routes the logo's
 * animation event to ProcEvent, so each event the logo animation fires advances a small state
 * machine. Start is a coroutine that plays the logo in, waits until ToOut is set from outside,
 * then plays all three out and clears ToOut. Create must run before Start, because Start uses all
 * three objects without null checks.
 */
using System.Collections;
using UnityEngine;
using starling;

public abstract class MenuGachaGiftBase
{
	private CachedGameObject cacheName_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/NewCharaName");

    enum Sequence
    {
        None,
        CharaIn,
        ShowName
    }

    public MenuGachaGiftBase(Transform posChara, Transform posInfo)
	{
        posChara_		= posChara;
        posInfo_		= posInfo;
        chara_			= null;
		rogo_			= null;
		name_			= null;
        event_			= null;
		ToOut			= false;
	}

    public Transform CharaRoot
    {
        get
        {
            return chara_ == null
                ? null
                : chara_.RootObject.transform;
        }
    }

    public Transform RogoRoot
    {
        get
        {
            return rogo_ == null
                ? null
                : rogo_.RootObject.transform;
        }
    }

    public Transform NameRoot
    {
        get
        {
            return name_ == null
                ? null
                : name_.RootObject.transform;
        }
    }

    public bool ToOut
    {
        get;
        set;
    }

    /// <summary>
    /// With no character built there is nothing to wait for, so this reports true; otherwise it
    /// checks whether layer 0 of the character animator is in the "Show" state.
    /// </summary>
    public bool IsShow()
    {
        if (chara_ == null)
        {
            return true;
        }

        return chara_.Animator.IsName(0, "Show");
    }

    public IEnumerator Start()
    {
        rogo_.Animator.In();
        // Re-checked every frame until another caller sets ToOut to true.
        yield return new WaitUntil(() => ToOut);
        chara_.Animator.Out();
        rogo_.Animator.Out();
        name_.Animator.Out();
        ToOut = false;
    }

    # region protected method
    protected void Create(GameObject orgChara, GameObject orgRogo)
    {
		chara_ = new MenuAnimatorObject(posChara_, orgChara, "GachaGet");
		rogo_ = new MenuAnimatorObject(posInfo_, orgRogo, "GachaRogo");
		name_ = new MenuAnimatorObject(posInfo_, cacheName_.I, "GachaName");
        // Starting at CharaIn makes the first logo event play the character in.
        seqId_ = Sequence.CharaIn;

        event_ = rogo_.RootObject.GetComponent<MenuGetItemAnimationEvent>();
        // Assignment rather than +=, so ProcEvent is the only action registered on this event.
        event_.RegisteredAction = ProcEvent;
    }
    # endregion

    # region public method
    /// <summary>
    /// Fields are nulled after destroying, so a second call finds nothing and does nothing.
    /// </summary>
    public void Destroy()
    {
        if (chara_ != null)
        {
            Object.Destroy(chara_.RootObject);
            chara_ = null;
        }

        if (rogo_ != null)
        {
            Object.Destroy(rogo_.RootObject);
            rogo_ = null;
        }

        if (name_ != null)
        {
            Object.Destroy(name_.RootObject);
            name_ = null;
        }

        event_ = null;
    }

    public void SetCharacterName(string name)
    {
        if (name_ == null)
        {
            return;
        }

        // Find returns null when the NameSpace/TextName path is missing under the name object.
        TMPro.TextMeshProUGUI text = name_.RootObject.transform.Find("NameSpace/TextName").GetComponent<TMPro.TextMeshProUGUI>();
        text.text = name;
    }
    # endregion

    # region private method
    /// <summary>
    /// Trace: first event plays the character in and moves to ShowName; second plays the name in
    /// and moves to None; later events match no case and are ignored.
    /// </summary>
    private void ProcEvent()
    {
        switch (seqId_)
        {
            case Sequence.CharaIn:
                chara_.Animator.In();
                seqId_ = Sequence.ShowName;
                break;
            case Sequence.ShowName:
                name_.Animator.In();
                seqId_ = Sequence.None;
                break;
        }
    }
    # endregion

    private Transform posChara_;
    private Transform posInfo_;
    private MenuAnimatorObject chara_;
    private MenuAnimatorObject rogo_;
    private MenuAnimatorObject name_;
    private MenuGetItemAnimationEvent event_;
    private Sequence seqId_;
}
