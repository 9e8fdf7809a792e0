/// <summary>
/// Animator layer indexes by name.
/// </summary>
public static class AnimatorLayer
{
    public const int Base = 0;
}
