/*
 * Reflective call of the front-end Update method, with the parent machine as its only argument.
 */
using System.Reflection;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class Updater : Delegeter
    {
        public Updater(object target, MethodInfo method)
            : base (target, method)
        {}

        public void invoke (StateMachine parent)
        {
            method_.Invoke( target_, new object[]{parent} );
        }
    }
}
