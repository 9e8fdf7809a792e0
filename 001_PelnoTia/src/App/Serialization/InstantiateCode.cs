/*
 * Byte keys that fix where each field of an instantiate event sits in its table; sender and
 * receiver must agree on them.
 */
namespace App.Serialization
{
	/// <summary>
	/// Keys of the instantiate event table.
	/// </summary>
	internal static class InstantiateCode
	{
		public const byte PrefabName = 0;
		public const byte Position = 1;
		public const byte Rotation = 2;
		public const byte Group = 3;
		public const byte ViewIDs = 4;
		public const byte Data = 5;
		public const byte LevelPrefix = 6;
		public const byte ServerTimeInMilliSeconds = 7;
		public const byte InstantiateID = 8;
	}
}
