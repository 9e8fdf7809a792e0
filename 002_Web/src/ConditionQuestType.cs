/// <summary>
/// Whether a condition applies to single quests, multi quests or both.
/// </summary>
public enum ConditionQuestType
{
	Both,
	Single,
	Multi,
}
