// Stand-in for UnityEngine.EventSystems.EventTriggerType: the events an EventTrigger entry answers (the one the game uses).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerClick = 4
    }
}
