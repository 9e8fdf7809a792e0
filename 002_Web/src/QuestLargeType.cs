/// <summary>
/// Top-level quest category: none, single or multi, numbered zero to two.
/// </summary>
public enum QuestLargeType
{
	None 	= 0,
	Single	= 1,
	Multi	= 2,
}
