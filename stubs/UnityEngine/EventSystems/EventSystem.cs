// Stand-in for UnityEngine.EventSystems.EventSystem: the component that routes input to the UI (no input is routed).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
