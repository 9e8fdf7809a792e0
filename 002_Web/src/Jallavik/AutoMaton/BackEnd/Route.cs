/*
 * An ordinary transition on one event type. It checks the guard, then exits the source, runs the
 * action, records the new position and enters the destination. Subclasses change only the event
 * handed to the destination's entry.
 */
using System;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class Route
        : IRoute
    {
        //==========================================================================================================================
        //	member

        //--------------------------------------------------------------------------------------------------------------------------
        //  User setting data

        protected Type event_;
        protected Action action_;
        protected Guard guard_;
        protected BaseState destination_;

        //==========================================================================================================================
        //	function

        //--------------------------------------------------------------------------------------------------------------------------
        //  constructor

        public Route (Edge edge, BaseState destination)
        {
            // A null edge.action_ or edge.guard_ becomes a no-op inside Action and Guard.
            event_ = edge.event_;
            destination_ = destination;
            action_ = new Action (edge.action_);
            guard_ = new Guard (edge.guard_);
        }

        public Boolean match (Type evt)
        {
            return (evt == event_);
        }
        
        public Int32 onFlow (BaseState source, IEvent evt, StateMachine parent, Int32 index)
        {
            //  2 : rejected by guard, 1 : transition
            Int32 flowState = 2;
            // Nothing runs when the guard refuses, so the source stays active and flow may try
            // another route for the same event.
            if ( guard_.invoke( evt, parent, source, destination_ ) == true )
            {
                source.exit (evt, parent);
                action_.invoke (evt, parent, source, destination_);
                // index selects the slot of the region being changed. It is updated after the
                // action and before the destination's entry callback.
                parent.setPosition (destination_, index);
                destination_.entry (convertEvent (evt), parent);
                flowState = 1;
            }
            return flowState;
        }

        protected virtual IEvent convertEvent (IEvent source) { return source; }
    }
}
