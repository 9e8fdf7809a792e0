namespace Jallavik.AutoMaton
{
	/// <summary>
	/// A type that can be the destination of a transition.
	/// </summary>
	public interface IDestination
	{
	}
}
