/*
 * Default base for ordinary states of Front. It acts as both source and destination, with empty
 * hooks, no flags and null deferred events.
 */
using Jallavik.AutoMaton.BackEnd;

namespace Jallavik.AutoMaton.FrontEnd
{

	public abstract class State<Front> : IState<Front>, ISource, IDestination, IState
	{
		protected State ()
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
