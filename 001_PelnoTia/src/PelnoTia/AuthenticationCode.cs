namespace PelnoTia
{
	/// <summary>
	/// The stored authentication id, encrypted with NormerelNetworkSettings.Encrypt. Read only
	/// when the host is not a self server.
	/// </summary>
	public class AuthenticationCode : UnityEngine.ScriptableObject
	{
		public string saveAuthID;
	}
}
