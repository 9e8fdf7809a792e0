/// <summary>
/// Single integer total for a range, starting at zero and writable only through the protected
/// SetValue.
/// </summary>
public class MenuGraceEffectRangeValue : MenuGraceEffectRangeBase
{
    int value_;
    public int Value { get { return value_; } }

    public MenuGraceEffectRangeValue(GraceEffectRange id) : base(id)
    {
        value_ = 0;
    }

    protected void SetValue(int val)
    {
        value_ = val;
    }
}
