/// <summary>
/// Follow-up choices after a quest web error, numbered zero to three.
/// </summary>
public enum QuestWebOperatorErrorFollow
{
	Interrupt	= 0,
	Close		= 1,
	DisableUI	= 2,
	Unexpected	= 3
}
