using System;
using App.Serialization;

namespace PelnoTia
{
	/// <summary>
	/// The library's update loop on a hidden GameObject (NetworkCore.EnsureBridge). Each frame it
	/// dispatches what the transport received, every intervalUpdate ms it flushes the buffered
	/// RPC queues, and every intervalSerializeUpdate ms it sends the view streams.
	/// </summary>
	public class NormerelBridgeBase : UnityEngine.MonoBehaviour
	{
		public int intervalUpdate = NetworkCore.SendRateLimit;

		public int intervalSerializeUpdate = NetworkCore.MaxMessagesPerSend;

		private long lastUpdate;

		private long lastSerializeUpdate;

		/// <summary>
		/// Keeps a connection alive while the main loop stalls. The loopback TCP transport needs
		/// no acknowledgements, so there is nothing to send.
		/// </summary>
		public static void StartFallbackSendAckThread()
		{
		}

		/// <summary>
		/// The loop runs on through level loads (NormerelNetwork.LoadLevel), as the connection does.
		/// </summary>
		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		private void Update()
		{
			IServerClock peer = NetworkCore.Peer;
			if (peer == null)
			{
				return;
			}
			if (!peer.IsSendingOnlyAcks())
			{
				Mrs.mrs_update();
			}
			long now = Environment.TickCount64;
			if (now - lastUpdate >= intervalUpdate)
			{
				lastUpdate = now;
				peer.FlushRpcQueues();
			}
			if (now - lastSerializeUpdate >= intervalSerializeUpdate)
			{
				lastSerializeUpdate = now;
				NetworkCore.Peer.SendObjectStreams();
			}
		}
	}
}
