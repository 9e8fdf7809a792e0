/*
 * Picks the visit method for a front-end type in two passes, and the first match wins. First, the
 * type's own generic definition is checked for Direct, EntryPoint and ExitPoint. Then its base
 * chain is walked upward from the type itself, looking for a generic state kind. Each visit
 * receives the original type, not the matched base. A type matching neither pass throws
 * BuildException.
 */
using System;
using System.Linq;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    /// <summary>
    /// Sorts a front-end type by the kind of state it is, read from the front-end generic it is
    /// (Direct, EntryPoint, ExitPoint) or derives from (StateMachine, State, the pseudo states),
    /// and calls the matching visit method with that generic's arguments.
    /// </summary>
    internal abstract class StateVisitor<T>
    {
        protected abstract T visitStateMachine (Type derived);
        protected abstract T visitEntryPseudoState (Type derived, Int32 index);
        protected abstract T visitExitPseudoState (Type derived, Type postEvent);
        protected abstract T visitInterruptState (Type derived, Type endInterruptEvent);
        protected abstract T visitTerminateState (Type derived);
        protected abstract T visitState (Type derived);
        protected abstract T visitEntryPoint (Type derived, Type machineType, Type entryPseudoType);
        protected abstract T visitExitPoint (Type derived, Type machineType, Type exitPseudoType);
        protected abstract T visitDirect (Type derived, Type machineType, Type[] stateTypes);

        public T apply (Type type)
        {
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition ();
                Type[] args = type.GetGenericArguments ();
                // Direct's first argument is the machine and the rest are its states. For example,
                // Direct<M, A, B> gives machineType M and stateTypes [A, B].
                if (Helper.isDirect (definition)) { return visitDirect (type, args[0], args.Skip (1).ToArray ()); }
                if (Helper.isEntryPoint (definition)) { return visitEntryPoint (type, args[0], args[1]); }
                if (Helper.isExitPoint (definition)) { return visitExitPoint (type, args[0], args[1]); }
            }

            // Walking from the type itself upward means the nearest generic base decides the kind.
            for (Type current = type; null != current; current = current.BaseType)
            {
                // A user class deriving from a generic base is itself non-generic, so it is
                // skipped and its base is examined.
                if (!current.IsGenericType) { continue; }
                Type definition = current.GetGenericTypeDefinition ();
                Type[] args = current.GetGenericArguments ();
                if (definition == typeof (FrontEnd.StateMachine<>)) { return visitStateMachine (type); }
                // The region index is a static field named index on the matched closed base, read
                // with a null target.
                if (Helper.isEntryPseudoState (definition)) { return visitEntryPseudoState (type, (Int32)current.GetField ("index").GetValue (null)); }
                // The event type is the base's second generic argument, and the same holds for the
                // interrupt below.
                if (Helper.isExitPseudoState (definition)) { return visitExitPseudoState (type, args[1]); }
                if (Helper.isInterrupt (definition)) { return visitInterruptState (type, args[1]); }
                if (Helper.isTerminate (definition)) { return visitTerminateState (type); }
                if (Helper.isState (definition)) { return visitState (type); }
            }

            throw new BuildException ();
        }
    }
}
