// Stand-in for UnityEngine.EventSystems.IEventSystemHandler: the mark of every event handler interface.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
