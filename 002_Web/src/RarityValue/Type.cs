/*
 * Rarity tiers: None at zero, then N, R, SR and UR ascending.
 */
namespace RarityValue
{
    public enum Type
    {
        None = 0,
        N = 1,
        R = 2,
        SR = 3,
        UR = 4,
    }
}
