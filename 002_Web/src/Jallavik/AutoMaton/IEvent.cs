namespace Jallavik.AutoMaton
{
	/// <summary>
	/// An event that drives a state machine's transitions.
	/// </summary>
	public interface IEvent
	{
	}
}
