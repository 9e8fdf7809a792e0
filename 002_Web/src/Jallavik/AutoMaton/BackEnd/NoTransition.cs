/*
 * Reflective callback that receives the event, the machine and the front-end type of the current
 * state, rather than the state object itself.
 */
using System.Reflection;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class NoTransition : Delegeter
    {
        public NoTransition(object target, MethodInfo method)
            : base (target, method)
        {}

        public void invoke (IEvent evt, StateMachine machine, BaseState state)
        {
            method_.Invoke( target_, new object[]{ evt, machine, state.frontEnd_.GetType() } );
        }
    }
}
