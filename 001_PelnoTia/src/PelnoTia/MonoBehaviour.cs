namespace PelnoTia
{
	/// <summary>
	/// Base of the library's behaviours. MultiplayerPeer.NotifyAllBehaviours sends every
	/// NormerelNetworkingMessage to the GameObjects that hold one.
	/// </summary>
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// The view on this behaviour's GameObject; null when it has none.
		/// </summary>
		public AlneTec.NormerelView monobitView
		{
			get { return GetComponent<AlneTec.NormerelView>(); }
		}
	}
}
