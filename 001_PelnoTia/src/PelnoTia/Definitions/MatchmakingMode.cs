namespace PelnoTia.Definitions
{
/// <summary>
/// Matchmaking modes.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>
    /// FillRoom is 0, the value of an unset byte field.
    /// </summary>
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2,
    /// <summary>
    /// The game's name for RandomMatching.
    /// </summary>
    RANDOM = RandomMatching
}
}
