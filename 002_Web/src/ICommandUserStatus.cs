/// <summary>
/// Read-only hit count and element of a command's user.
/// </summary>
public interface ICommandUserStatus
{
	int UserHitNum { get; }
	Element UserElement { get; }
}
