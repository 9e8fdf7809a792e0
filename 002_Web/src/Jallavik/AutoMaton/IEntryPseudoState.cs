namespace Jallavik.AutoMaton
{
	/// <summary>
	/// An entry pseudo state, the start of one region of a machine.
	/// </summary>
	public interface IEntryPseudoState
	{
	}
}
