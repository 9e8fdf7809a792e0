/*
 * Base for terminate states of Front, with the same empty default hooks, no flags and null
 * deferred events as State.
 */
using Jallavik.AutoMaton.BackEnd;

namespace Jallavik.AutoMaton.FrontEnd
{

  public abstract class TerminateState<Front> :
    IState<Front>, ISource, IDestination, IState
  {
    protected TerminateState()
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
