/// <summary>
/// Challenge categories, with None first so the default value means no category.
/// </summary>
public enum ChallengeCategory
{
	None,
	Common,
	Routine,
	Event,
	Special,
}
