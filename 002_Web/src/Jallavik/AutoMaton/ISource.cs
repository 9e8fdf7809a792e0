namespace Jallavik.AutoMaton
{
	/// <summary>
	/// A type that can be the source of a transition.
	/// </summary>
	public interface ISource
	{
	}
}
