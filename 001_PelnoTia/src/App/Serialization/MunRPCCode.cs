namespace App.Serialization
{
	/// <summary>
	/// Positions in the object array of an RPC event (code 200).
	/// </summary>
	internal static class MunRPCCode
	{
		public const int ViewID = 0;
		public const int LevelPrefix = 1;
		public const int MethodName = 2;
		public const int MethodParameters = 3;
	}
}
