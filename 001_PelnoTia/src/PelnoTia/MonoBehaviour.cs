namespace PelnoTia
{
	/// <summary>
	/// Base of the library's behaviours. MultiplayerPeer.NotifyAllBehaviours sends every
	/// NormerelNetworkingMessage to the GameObjects that hold one.
	/// </summary>
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
	}
}
