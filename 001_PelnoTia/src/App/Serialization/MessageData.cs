using System.Collections.Generic;

namespace App.Serialization
{
	/// <summary>
	/// An event for MultiplayerPeer.HandleEvent: its code and its byte-keyed parameters. Key 254
	/// holds the sender id and key 245 the event content.
	/// </summary>
	internal class MessageData
	{
		public byte Code;

		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		/// <summary>
		/// A missing key reads as null.
		/// </summary>
		public object this[byte key]
		{
			get
			{
				object value;
				return Parameters != null && Parameters.TryGetValue(key, out value) ? value : null;
			}
		}
	}
}
