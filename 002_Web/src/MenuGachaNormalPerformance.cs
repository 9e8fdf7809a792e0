/*
 * Drives the pull animation for a single or multi gacha result as a per-frame state machine. A
 * subclass calls CreateSingle or CreateMulti, which builds the performance object, rope strap,
 * jewel image, navigation prompt, advent gifts and aura, and then starts at In. Each Update fades
 * the canvas in, lets the player pull the strap until the aura shows, starts AdventCoroutine,
 * forwards taps to the advent gifts and then fades out. Once the sequence reaches None it reports
 * IsComplete. The canvas alpha and its raycast blocking follow alpha_ every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using Coroutine = MenuCoroutineFunc;

public abstract class MenuGachaNormalPerformance : MenuGachaPerformanceBase
{
    enum Sequence
    {
        None,
        In,
        SwingStrap,
        Advent,
        Result,
        Out
    }

    private CanvasGroup canvas_;
    private MenuGachaStrap strap_;
    private MenuGachaAdventGift advent_;
    private MenuGachaJewelImage jewel_;
    private MenuGachaAura aura_;

    private MenuAnimatorObject naviObj_;
    private MenuAnimatorObject performObj_;
    private MenuGachaBellSeCaller bellSe_;
    private MenuGachaTapAnyKey isTapKey_;
    private float alpha_;
    private Sequence seqId_ = Sequence.None;
    private starling.CachedGameObject cacheNavi_ = new starling.CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaNavi");

    public MenuGachaNormalPerformance(
        Transform parent, 
        string name, 
        GameObject detailRootObject) 
        : base(parent, name, detailRootObject)
	{
        performObj_ = null;
	    canvas_		= null;
		strap_		= null;
		advent_		= null;
	    naviObj_	= null;
		aura_		= null;
        bellSe_		= new MenuGachaBellSeCaller();
		seqId_		= Sequence.None;
        alpha_      = 0.0f;
        isTapKey_   = new MenuGachaTapAnyKey();
	}

    public sealed override void Update()
    {
        // Nothing is built until CreateSingle or CreateMulti has run, so the state machine waits.
        if (performObj_ == null)
        {
            return;
        }

        // Scaling by 5 makes a full 0-to-1 fade take about 0.2 seconds.
        float deltaTime = Time.deltaTime * 5.0f;
        switch (seqId_)
        {
            case Sequence.In:
                alpha_ += deltaTime;
                if (alpha_ >= 1.0f)
                {
                    alpha_ = 1.0f;
                    seqId_ = Sequence.SwingStrap;
                    performObj_.Animator.In();
                }

                break;
            case Sequence.Out:
                alpha_ -= deltaTime;
                // Out needs both the finished fade and finished advent gifts; until then alpha_
                // keeps falling below zero.
                if (alpha_ <= 0.0f && advent_.IsComplete)
                {
                    alpha_ = 0.0f;
                    seqId_ = Sequence.None;
                }

                break;
            case Sequence.SwingStrap:
                alpha_ = 1.0f;
				if(aura_.Controller.IsMoved) bellSe_.SetCall(2);
                aura_.Update();
                // The strap becomes draggable only after layer 0 of the performance animator
                // reaches "Show".
                if (performObj_.Animator.IsName(0, "Show"))
                {
                    strap_.Controller.enabled = true;
                    // The order sets priority: dragging hides the prompt, a shown aura starts the
                    // advent, and otherwise a needed charge shows the prompt again.
                    if (strap_.Controller.IsDragging)
                    {
                        naviObj_.Animator.Out();
                    }
                    else if (aura_.IsShow)
                    {
                        // The coroutine runs on a component added to Root, so it lives and dies
                        // with Root; changing seqId_ right after keeps it from starting twice.
                        MenuCoroutineComponent coroutine = Root.gameObject.AddComponent<MenuCoroutineComponent>();
                        coroutine.SetCoroutine(new Coroutine(AdventCoroutine));
                        seqId_ = Sequence.Advent;
                    }
                    else if (aura_.IsNeedCharge)
                    {
                        naviObj_.Animator.In();
                    }
                }

                break;
            case Sequence.Advent:
                advent_.Update();
                alpha_ = 1.0f;
                // The tap flag is read before isTapKey_.Update, so it reflects the release
                // detected on the previous frame.
                if (isTapKey_.IsTapAnyKey)
                {
                    ClickEventCallback();
                }

                isTapKey_.Update();
                if (advent_.IsCloseChangeDialog())
                {
                    SetSequenceOut(true);
                }

                break;
            // None, and any state not handled above, keeps the canvas hidden and reports
            // completion on every frame.
            default:
                alpha_ = 0.0f;
                IsComplete = true;
                break;
        }

        canvas_.alpha			= alpha_;
        // Input is blocked only when fully opaque, so clicks pass through during fades.
        canvas_.blocksRaycasts	= (alpha_ >= 1.0f);
        bellSe_.Update();
    }

    /// <summary>
    /// Create must run first because it builds performObj_, jewel_ and strap_, which the rest of
    /// this method uses; the aura gets a count of 1.
    /// </summary>
    protected void CreateSingle(
        GameObject performance, 
        GameObject strap,
        MenuGachaGift gift)
    {
        Create(performance, strap);

        GameObject root = performObj_.RootObject;
        jewel_.SetType(MenuGacha.Type.Single);
        Transform posAdvent = root.transform.Find("HeavenPosition/PosAdvent");
        Transform posAura = root.transform.Find("HeavenPosition/PosGachaAura");
        Transform posCharaRogo = root.transform.Find("PosGachaRogo");
        advent_ = new MenuGachaAdventGift(posAdvent, posCharaRogo, gift, DetailRootObject);
        aura_ = new MenuGachaAura(posAura, 1, strap_.Controller);
    }

    /// <summary>
    /// Same setup as CreateSingle, but the aura count is the number of gifts and the aura and logo
    /// anchors stop blocking raycasts.
    /// </summary>
    protected void CreateMulti(
        GameObject performance, 
        GameObject strap, 
        MenuGachaGift[] gifts)
    {
        Create(performance, strap);

        GameObject root = performObj_.RootObject;
        jewel_.SetType(MenuGacha.Type.Multi);
        Transform posAdvent = root.transform.Find("HeavenPosition/PosAdvent");
        Transform posAura = root.transform.Find("HeavenPosition/PosGachaAura");
        Transform posCharaRogo = root.transform.Find("PosGachaRogo");
        advent_ = new MenuGachaAdventGift(posAdvent, posCharaRogo, gifts, DetailRootObject);
        aura_ = new MenuGachaAura(posAura, gifts.Length, strap_.Controller);
        SetRaycastTargetInChildren(posAura.gameObject, false);
        SetRaycastTargetInChildren(posCharaRogo.gameObject, false);
    }

    # region private method
    /// <summary>
    /// Calling this again destroys the earlier performance object and restarts the sequence at In
    /// with alpha 0 and IsComplete cleared.
    /// </summary>
    private void Create(GameObject performance, GameObject strap)
    {
        if (performObj_ != null)
        {
            Object.Destroy(performObj_.RootObject);
            performObj_ = null;
        }

        performObj_ = new MenuAnimatorObject(Root, performance, "GachaPerformance");

        GameObject root = performObj_.RootObject;

        SetRaycastTargetInChildren(root.transform.Find("HeavenPosition").gameObject, false);

        canvas_ = root.GetComponent<CanvasGroup>();
        MenuGetItemAnimationEvent eventAnimation = root.GetComponent<MenuGetItemAnimationEvent>();
        if (eventAnimation != null)
        {
			// Each time the performance animation fires this event, the SMoney sound plays.
			eventAnimation.RegisteredAction = delegate {
				AudioManager.PlaySe(Se.SMoney);
			};
        }

        Transform posStrap = root.transform.Find("FrontObject/PosGachaRope");
        strap_ = new MenuGachaStrap(posStrap);
        strap_.Setup(strap);
        // The strap stays inert until Update sees the performance animator in "Show".
        strap_.Controller.enabled = false;

        Transform jewelRoot = root.transform.Find("FrontObject/JewelGroup");
        jewel_ = new MenuGachaJewelImage(jewelRoot);

        Transform posNavi = root.transform.Find("PosGachaNavi");
        naviObj_ = new MenuAnimatorObject(posNavi, cacheNavi_.I, "GachaNavi");
        SetRaycastTargetInChildren(naviObj_.RootObject, false);

        // Taps stay off until AdventCoroutine turns them on, so the advent ignores input while the
        // aura rises.
        isTapKey_.SetTapEnable(false);
        seqId_		= Sequence.In;
        alpha_      = 0.0f;
        IsComplete	= false;
    }

    /// <summary>
    /// Clicks during a fade are ignored; ClickAction returning true keeps the advent going, and
    /// false asks for Out.
    /// </summary>
    private void ClickEventCallback()
    {
        if (alpha_ < 1.0f)
        {
            return;
        }

        bool toNextSequence = advent_.ClickAction();
        SetSequenceOut(!toNextSequence);
    }

    /// <summary>
    /// Only Advent with isSet true moves to Out and hides the advent gifts, but tapping is disabled
    /// in every case.
    /// </summary>
    private void SetSequenceOut(bool isSet)
    {
        switch (seqId_)
        {
            case Sequence.Advent:
                if (!isSet)
                {
                    return;
                }

                seqId_ = Sequence.Out;
                advent_.SetActive(false);
                break;
        }

        isTapKey_.SetTapEnable(false);
    }

    /// <summary>
    /// The wait before and after the aura rise comes from MenuManager settings; taps and the advent
    /// gifts are enabled only after both waits.
    /// </summary>
    private IEnumerator AdventCoroutine()
    {
        naviObj_.Animator.Out();
        yield return new WaitForSeconds(SingletonBehaviour<MenuManager>.Instance.SettingData.GachaAuraRiseBeforeWaitSecond);

        performObj_.Animator.Out();
        aura_.Out();

		AudioManager.PlaySe("SAuraup");
        yield return new WaitForSeconds(SingletonBehaviour<MenuManager>.Instance.SettingData.GachaAuraRiseAfterWaitSecond);
        isTapKey_.SetTapEnable(true);
        advent_.SetActive(true);
    }

    /// <summary>
    /// This switches CanvasGroup.blocksRaycasts, not Graphic raycast targets;
    /// GetComponentsInChildren includes obj itself but skips inactive children.
    /// </summary>
    private void SetRaycastTargetInChildren(GameObject obj, bool isTrue)
    {
        CanvasGroup[] images = obj.GetComponentsInChildren<CanvasGroup>();
        foreach (CanvasGroup image in images)
        {
            image.blocksRaycasts = isTrue;
        }
    }
    # endregion
}
