namespace App.Serialization
{
	/// <summary>
	/// Keys of the ownership request and transfer event tables.
	/// </summary>
	internal static class OwnershipCode
	{
		public const byte RequestViewID = 1;
		public const byte CurrentOwnerID = 2;
		public const byte NewOwnerID = 3;
	}
}
