namespace PelnoTia
{
	/// <summary>
	/// Who sent a networked call or stream, when (the sender's ms timestamp) and for which view.
	/// </summary>
	public class NormerelMessageInfo
	{
		public readonly NormerelPlayer sender;

		public readonly int timestamp;

		public readonly AlneTec.NormerelView view;

		public NormerelMessageInfo(NormerelPlayer sender, int timestamp, AlneTec.NormerelView view)
		{
			this.sender = sender;
			this.timestamp = timestamp;
			this.view = view;
		}
	}
}
