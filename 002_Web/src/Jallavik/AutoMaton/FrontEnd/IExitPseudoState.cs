/*
 * Exit pseudo-state contract that produces an event through CreatePostEvent_.
 */
namespace Jallavik.AutoMaton.FrontEnd
{
    public interface IExitPseudoState
    {
        IEvent CreatePostEvent_();
    }
}
