namespace App.Serialization
{
	/// <summary>
	/// Header keys of a view stream bundle; the streams follow under short keys from 2.
	/// </summary>
	internal static class SerializeCode
	{
		public const byte TimeStamp = 0;
		public const byte LevelPrefix = 1;
	}
}
