/// <summary>
/// Scopes a grace effect applies to, from All down to a single Id.
/// </summary>
public enum GraceEffectRange
{
	All,
	Element,
	Equipment,
	Rarity,
	Tribe,
	Event,
	Id,
}
