namespace PelnoTia.Definitions
{
	/// <summary>
	/// Others is 0 and All is 1, which is the reverse of NormerelTargets.
	/// </summary>
	public enum ReceiverGroup : byte
	{
		Others,
		All,
		Host
	}
}
