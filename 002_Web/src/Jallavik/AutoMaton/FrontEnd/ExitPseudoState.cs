/*
 * Base for exit pseudo states that post an event of type PostEvent. CreatePostEvent builds that
 * event through reflection, and CreatePostEvent_ exposes it as a plain IEvent so callers need not
 * know PostEvent.
 */
using Jallavik.AutoMaton.BackEnd;

namespace Jallavik.AutoMaton.FrontEnd
{

  public abstract class ExitPseudoState<Front, PostEvent> :
    IExitPseudoState, IState<Front>, IDestination, IState
    where PostEvent : IEvent
  {
    protected ExitPseudoState()
    {
    }

    public virtual System.Type[] flags()
    {
      return TypeList.make();
    }

    public virtual System.Type[] deferredEvents()
    {
      return null;
    }

    public virtual void Update(Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public IEvent CreatePostEvent_()
    {
      return CreatePostEvent();
    }

    public virtual PostEvent CreatePostEvent()
    {
      // Uses a parameterless constructor, public or not, and Activator throws when PostEvent has
      // none. Override this to send an event that carries data.
      return (PostEvent)System.Activator.CreateInstance(
        typeof(PostEvent),
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
        null,
        new object[] { },
        null);
    }
  }

}
