using PelnoTia;

namespace App.Serialization
{
	public partial class NetworkCore
	{
		/// <summary>
		/// Resolves the custom types that ValueSerializer sends by id.
		/// </summary>
		internal static class CustomTypeRegistry
		{
			/// <summary>
			/// The room's player with this id; null when unknown or without a peer.
			/// </summary>
			public static NormerelPlayer GetPlayer(int playerId)
			{
				return Peer == null ? null : Peer.FindPlayer(playerId);
			}
		}
	}
}
