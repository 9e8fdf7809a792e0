/*
 * Chooses the route kind for an edge by visiting the type of the edge's destination. Plain states,
 * sub-machines, exit pseudo-states, interrupt states and terminate states get an ordinary Route.
 * Entry points and direct entries get a ForkRoute whose start array is derived from the target
 * machine's initial states. Entry pseudo-states and exit points cannot be targets.
 */
using System;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class RouteFactory : StateVisitor<IRoute>
    {
        //==========================================================================================================================
        //	member

        private StateMachine parent_;
        private BaseState destination_;
        private Edge edge_;

        //==========================================================================================================================
        //	function

        //--------------------------------------------------------------------------------------------------------------------------
        //  constructor

        public RouteFactory (StateMachine parent, BaseState destination, Edge edge) : base ()
        {
            parent_ = parent;
            destination_ = destination;
            edge_ = edge;
        }

        //--------------------------------------------------------------------------------------------------------------------------
        //  visiting

        protected override IRoute visitStateMachine (Type derived)
        {
            return new Route (edge_, destination_);
        }

        protected override IRoute visitExitPseudoState (Type derived, Type machine)
        {
            return new Route (edge_, destination_);
        }

        protected override IRoute visitState (Type derived)
        {
            return new Route (edge_, destination_);
        }

        protected override IRoute visitInterruptState (Type derived, Type endInterruptEvent)
        {
            return new Route (edge_, destination_);
        }

        protected override IRoute visitTerminateState (Type derived)
        {
            return new Route (edge_, destination_);
        }

        protected override IRoute visitEntryPoint (Type derivedType, Type machineType, Type entryPseudoType)
        {
            // The sub-machine and its entry pseudo-state are looked up by type, and if either is
            // missing the build fails.
            StateMachine machine = parent_.getState (machineType) as StateMachine;
            if( null == machine ) { throw new BuildException (); }

            EntryPseudoState entryPseudo = machine.getState (entryPseudoType) as EntryPseudoState;
            if( null == entryPseudo ) { throw new BuildException (); }

            // Clone gives a new array, so the machine's own initial array is left unchanged and
            // only the entry pseudo-state's region slot is replaced. Example: initial [A, B] with
            // a pseudo-state at index 1 gives [A, EP].
            BaseState[] initial = machine.initial.Clone () as BaseState[];
            initial[entryPseudo.index_] = entryPseudo;

            return new ForkRoute (edge_, destination_, initial);
        }

        protected override IRoute visitDirect (Type derivedType, Type machineType, Type[] stateTypes)
        {
            StateMachine machine = parent_.getState (machineType) as StateMachine;
            if( null == machine ) { throw new BuildException (); }

            BaseState[] initial = machine.initial.Clone () as BaseState[];
            // The i-th listed type fills region slot i, and slots beyond the list keep their
            // defaults. Example: initial [A, B] with stateTypes [C] gives [C, B]. More types than
            // slots throws IndexOutOfRangeException.
            for( Int32 i = 0; i < stateTypes.Length; ++i )
            {
                BaseState state = machine.getState (stateTypes[i]);
                if( null == state ) { throw new BuildException (); }
                initial[i] = state;
            }

            return new ForkRoute (edge_, destination_, initial);
        }

        /// <summary>
        /// Entry pseudo-states and exit points are rejected as edge destinations.
        /// </summary>
        protected override IRoute visitEntryPseudoState (Type derived, Int32 index) { throw new BuildException (); }
        protected override IRoute visitExitPoint        (Type derived, Type machine, Type state) { throw new BuildException (); }
    }
}
