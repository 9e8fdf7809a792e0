// Stand-in for UnityEngine.Playables.PlayableDirector: imported by the game (MenuHome.cs); only the namespace is needed.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
