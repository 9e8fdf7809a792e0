/// <summary>
/// Tells whether a reaction type has an animation state; NoReaction and BasicReaction do not.
/// </summary>
public static class ReactionTypeEx
{
    public static bool HasAnimationState(this ReactionType self)
    {
        return !(self == ReactionType.NoReaction || self == ReactionType.BasicReaction);
    }
}
