using System.Collections;
using PelnoTia.Definitions;

namespace PelnoTia
{
	/// <summary>
	/// Where and how the client connects. The defaults point at a self server on this machine
	/// (the stand-in room server's default port).
	/// </summary>
	public class ServerSettings : UnityEngine.ScriptableObject
	{
		public enum MunHostingOption
		{
			None,
			OfflineMode,
			MunTestServer,
			SelfServer,
		}

		public enum CustomAuthenticationType
		{
			None,
			WebServer_AppointClient,
			WebServer_AppointServer,
		}

		public MunHostingOption HostType = MunHostingOption.SelfServer;

		public ConnectionProtocol HostProtocol = ConnectionProtocol.TCP;

		public string SelfServerAddress = "127.0.0.1";

		public int SelfServerPort = 50004;

		public string AuthID = string.Empty;

		public CustomAuthenticationType CustomAuthType = CustomAuthenticationType.None;

		public string CustomAuthServerAddress = string.Empty;

		public bool CustomAuth_IgnoreError;

		public Hashtable CustomAuthParameters = new Hashtable();

		/// <summary>
		/// The custom authentication server's answer, when it has one.
		/// </summary>
		public string AuthResultRaw = string.Empty;

		public bool EnableAutoJoinLobby;

		public bool EnableLobbyStatistics;

		public int RpcSendLimitBytesPerFrame = 65536;

		public int ObjectStreamSendLimitBytesPerFrame = 65536;

		/// <summary>
		/// False when the key is already set.
		/// </summary>
		public bool AddAuthParameters(string key, string value)
		{
			if (CustomAuthParameters.ContainsKey(key))
			{
				return false;
			}
			CustomAuthParameters.Add(key, value);
			return true;
		}

		/// <summary>
		/// False when the key is not set.
		/// </summary>
		public bool RemoveAuthParameters(string key)
		{
			if (!CustomAuthParameters.ContainsKey(key))
			{
				return false;
			}
			CustomAuthParameters.Remove(key);
			return true;
		}
	}
}
