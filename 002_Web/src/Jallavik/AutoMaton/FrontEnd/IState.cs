/*
 * Two state contracts: a base listing flag and deferred-event types, and a generic extension.
 */
using System;

namespace Jallavik.AutoMaton.FrontEnd
{
    public interface IState
    {
        Type[] flags();
        Type[] deferredEvents();
    }

	/// <summary>
	/// Update, entry and exit hooks receive a StateMachine parameterised by the same Front.
	/// </summary>
	public interface IState<Front> : IState
	{
		void Update(BackEnd.StateMachine<Front> machine);
		void onEntry(IEvent evt, BackEnd.StateMachine<Front> machine);
		void onExit(IEvent evt, BackEnd.StateMachine<Front> machine);
	}
}
