// Stand-in for UnityEngine.Events.UnityAction.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
