/*
 * Base for interrupt states of Front; EndInterruptEvent names the event type passed to the
 * back-end InterruptState. Hooks are empty virtuals, with no flags and null deferred events by
 * default.
 */
using Jallavik.AutoMaton.BackEnd;

namespace Jallavik.AutoMaton.FrontEnd
{

  public abstract class InterruptState<Front, EndInterruptEvent> : IState<Front>, ISource, IDestination, IState
  {
    protected InterruptState()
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
  }

}
