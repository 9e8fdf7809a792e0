/*
 * Reflective call of a front-end method that takes the event and the parent machine. BaseState
 * uses it for onEntry and onExit.
 */
using System.Reflection;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class Gateway : Delegeter
    {
        public Gateway(object target, MethodInfo method)
            : base (target, method)
        {}

        public void invoke (IEvent value, StateMachine parent)
        {
            method_.Invoke( target_, new object[]{ value, parent } );
        }
    }
}
