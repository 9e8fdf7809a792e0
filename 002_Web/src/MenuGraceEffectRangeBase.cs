/// <summary>
/// Holds the grace effect range kind, which each subclass fixes in its constructor and which cannot
/// change afterwards.
/// </summary>
public abstract class MenuGraceEffectRangeBase
{
    private GraceEffectRange id_;

    public MenuGraceEffectRangeBase(GraceEffectRange id)
    {
        id_ = id;
    }

    public GraceEffectRange Id { get { return id_; } }
}
