/// <summary>
/// Tracks tutorial progress on the detail screen as a sequence that SetSequenceId only moves
/// forward, along with an optional finish callback and a tutorial arrow. SetMode sets the starting
/// point. Any mode other than Tutorial jumps to Complete and destroys the arrow. Tutorial mode
/// restarts at None and creates the arrow.
/// </summary>
public class MenuYaorozuDetailTutorialControl
{
	public enum Sequence
	{
		None,
        Modification,
        Complete,
	}

    //--------------------------------
    Sequence seqId_;
    System.Action finishAction_;
    MenuTutorialArrow arrow_;
    MenuYaorozuDetail.Mode modeId_;

    //--------------------------------
    public MenuYaorozuDetailTutorialControl()
    {
        seqId_ = Sequence.None;
        arrow_ = new MenuTutorialArrow();
    }
    public Sequence SequenceId
    {
        get { return seqId_; }
    }
    public MenuTutorialArrow TutorialArrow
    {
        get { return arrow_; }
    }
    public bool IsActive
    {
        get { return !IsFinish(Sequence.Complete); }
    }
    //--------------------------------
    public void SetMode(MenuYaorozuDetail.Mode modeId)
    {
        modeId_ = modeId;
        if (modeId_ != MenuYaorozuDetail.Mode.Tutorial) {
            SetSequenceIdImpl(Sequence.Complete);
            arrow_.Destroy();
        }
        else {
            SetSequenceIdImpl(Sequence.None);
            arrow_.Create();
        }
    }
    public void SetSequenceId(Sequence seqId)
    {
        // For example, at Modification a request for None is ignored because Modification >= None,
        // while a request for Complete advances.
        if(IsFinish(seqId)) {
            return;
        }
        SetSequenceIdImpl(seqId);
    }
    private void SetSequenceIdImpl(Sequence seqId)
    {
        seqId_ = seqId;
    }
    public bool IsFinish(Sequence seqId)
    {
        // The comparison uses declaration order: None < Modification < Complete.
        return seqId_ >= seqId;
    }
    public void RegisterFinishAction(System.Action action)
    {
        finishAction_ = action;
    }
    public void ProcFinishAction()
    {
        if(finishAction_ == null) {
            return;
        }
        // Once Complete is reached the registered action never runs, even if one is set.
        if(IsFinish(Sequence.Complete)) {
            return;
        }
        finishAction_();
    }
}
