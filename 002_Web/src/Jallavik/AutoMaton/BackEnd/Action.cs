/*
 * Wraps a user-supplied transition action so a route can call it through one four-argument
 * signature. The constructor picks the call shape once from the target's type: a no-op for null,
 * or a reflective call that passes either one argument or four. Route builds one per edge and
 * calls invoke after the source state exits and before the destination enters.
 */
using System;
using System.Reflection;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class Action
    {
        //--------------------------------------------------------------------------------------------------------------------------
        //  private - Noop

        private class Noop : Impl
        {
            public Noop () : base () {}
            public void invoke (IEvent value, StateMachine machine, BaseState source, BaseState target) {}
        }

        //--------------------------------------------------------------------------------------------------------------------------
        //  private - Arg1

        private class Arg1 : Delegeter, Impl
        {
            /// <summary>
            /// Looks up the public Invoke method on the target's runtime type. The call passes only
            /// the event, so machine, source and target are dropped.
            /// </summary>
            public Arg1(object target) : base(target, target.GetType().GetMethod("Invoke"))
            {}

            public void invoke (IEvent evt, StateMachine machine, BaseState source, BaseState target)
            {
                method_.Invoke( target_, new object[]{evt} );
            }
        }

        //--------------------------------------------------------------------------------------------------------------------------
        //  private - Arg4

        private class Arg4 : Delegeter, Impl
        {
            public Arg4(object target) : base(target, target.GetType().GetMethod("Invoke"))
            {}

            public void invoke (IEvent evt, StateMachine machine, BaseState source, BaseState target)
            {
                // Passes the front-end objects of the source and target states, not the back-end
                // BaseState wrappers.
                method_.Invoke( target_, new object[]{ evt,
                                                       machine,
                                                       source.frontEnd_,
                                                       target.frontEnd_ } );
            }
        }

        //--------------------------------------------------------------------------------------------------------------------------
        //  Impl

        private interface Impl
        {
            void invoke (IEvent evt, StateMachine machine, BaseState source, BaseState target);
        }

        //==========================================================================================================================
        //	member

        private Impl impl_;

        //==========================================================================================================================
        //	function

        //--------------------------------------------------------------------------------------------------------------------------
        //  constructor

        public Action (object target)
        {
            // A null action becomes a no-op, so routes without an action need no null checks when
            // they run.
            if( null == target ) { impl_ = new Noop (); }
            else
            {
                // The number of generic type arguments on the target's type decides the call
                // shape. One means the event only, four means event, machine, source and target,
                // and any other count fails the build.
                Int32 numArgs = target.GetType ().GetGenericArguments ().Length;
                switch (numArgs)
                {
                  case 1: impl_ = new Arg1 (target); break;
                  case 4: impl_ = new Arg4 (target); break;

                  default: throw new BuildException ();
                }
            }
        }

        public void invoke (IEvent value, StateMachine machine, BaseState source, BaseState target)
        {
            impl_.invoke (value, machine, source, target);
        }
    }
}
