/// <summary>
/// Reaction grades in communication, from greeting through normal to big success.
/// </summary>
public enum CommunicationReactionType
{
	Greeting,
	Normal,
	Success,
	BigSuccess,
}
