/*
 * Wraps a user-supplied transition guard so Route can ask it, through one four-argument call,
 * whether a transition may fire. The constructor picks the call shape once from the target's type.
 * A missing guard always allows the transition.
 */
using System;
using System.Reflection;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class Guard
    {
        //--------------------------------------------------------------------------------------------------------------------------
        //  private - Noop

        private class Noop : Impl
        {
            public Noop () : base () {}
            public bool invoke (IEvent value, StateMachine machine, BaseState source, BaseState target) { return true; }
        }

        //--------------------------------------------------------------------------------------------------------------------------
        //  private - Arg1

        private class Arg1 : Delegeter, Impl
        {
            /// <summary>
            /// The target type must expose a public Invoke method, because Delegeter hashes the
            /// MethodInfo returned here.
            /// </summary>
            public Arg1(object target) : base(target, target.GetType().GetMethod("Invoke"))
            {}

            public bool invoke (IEvent evt, StateMachine machine, BaseState source, BaseState target)
            {
                // Only the event is passed. The Invoke result is unboxed to bool, so a target
                // whose Invoke returns anything else throws InvalidCastException.
                return (bool)(method_.Invoke( target_, new object[]{evt} ));
            }
        }

        //--------------------------------------------------------------------------------------------------------------------------
        //  private - Arg4

        private class Arg4 : Delegeter, Impl
        {
            public Arg4(object target) : base(target, target.GetType().GetMethod("Invoke"))
            {}

            public bool invoke (IEvent evt, StateMachine machine, BaseState source, BaseState target)
            {
                // Passes the front-end objects of the source and destination states rather than
                // the back-end wrappers.
                return (bool)(method_.Invoke( target_, new object[]{ evt,
                                                                     machine,
                                                                     source.frontEnd_,
                                                                     target.frontEnd_ } ));
            }
        }

        //--------------------------------------------------------------------------------------------------------------------------
        //  Impl

        private interface Impl
        {
            bool invoke (IEvent evt, StateMachine machine, BaseState source, BaseState target);
        }

        //==========================================================================================================================
        //	member

        private Impl impl_;

        //==========================================================================================================================
        //	function

        //--------------------------------------------------------------------------------------------------------------------------
        //  constructor

        public Guard (object target)
        {
            if( null == target ) { impl_ = new Noop (); }
            else
            {
                // For a delegate such as Func<IEvent, bool>, the count includes the result type,
                // giving two, which selects the event-only call. Five selects the four-argument
                // call, and any other count fails the build.
                Int32 numArgs = target.GetType ().GetGenericArguments ().Length;
                switch (numArgs)
                {
                  case 2: impl_ = new Arg1 (target); break;
                  case 5: impl_ = new Arg4 (target); break;

                  default: throw new BuildException ();
                }
            }
        }

        /// <summary>
        /// Route calls this with the destination it would enter, before the source exits.
        /// </summary>
        public bool invoke (IEvent value, StateMachine machine, BaseState source, BaseState target)
        {
            return impl_.invoke (value, machine, source, target);
        }
    }
}
