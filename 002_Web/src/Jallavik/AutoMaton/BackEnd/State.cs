/*
 * Back-end state objects that wrap a front-end instance, call its Update, onEntry and onExit
 * methods by reflection, and hold its outgoing routes. flow runs the routes that match an event's
 * type and returns a result code. Subclasses change entry or blocking: entry pseudo-states
 * re-process the event in the parent, exit pseudo-states forward a post event, and interrupt and
 * terminate states block events.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    public abstract class BaseState
    {
        //==========================================================================================================================
        //	member

        //--------------------------------------------------------------------------------------------------------------------------
        //  User setting data

        internal object frontEnd_;
        internal Updater updater_;
        internal Gateway entry_;
        internal Gateway exit_;
        internal Type[] flags_;
        internal List<IRoute> routes_ = new List<IRoute> ();

        //==========================================================================================================================
        //	function

        //--------------------------------------------------------------------------------------------------------------------------
        //  constructor

        internal BaseState (IFactory factory, Type frontEndType)
        {
            // The factory builds the front-end object. It must implement IState, because flags and
            // deferred events are read through that interface.
            frontEnd_ = factory.create (frontEndType);

            // Methods are looked up by name on the front-end type, so each must be public and not
            // overloaded for GetMethod to find it.
            updater_ = new Updater (frontEnd_, frontEndType.GetMethod("Update"));
            entry_ = new Gateway (frontEnd_, frontEndType.GetMethod("onEntry"));
            exit_ = new Gateway (frontEnd_, frontEndType.GetMethod("onExit"));
            
            //  front end data

            IState state = frontEnd_ as IState;
            flags_ = state.flags ();
        }

        internal virtual void update (StateMachine parent) { updater_.invoke (parent); }

        internal virtual void entry (IEvent evt, StateMachine parent) { entry_.invoke (evt, parent); }

        internal virtual void exit (IEvent evt, StateMachine parent) { exit_.invoke (evt, parent); }

        internal void addRoute (StateMachine parent, BaseState destination, Edge value)
        {
            if (null == destination || null == value) { throw new ArgumentNullException (); }
            RouteFactory factory = new RouteFactory (parent, destination, value);
            // The edge's destination type decides the route kind; see RouteFactory.
            routes_.Add (factory.apply( value.destination_ ));
        }

        internal void registDefer ()
        {
            IState state = frontEnd_ as IState;
            Type[] deferred = state.deferredEvents ();
            if (null != deferred)
            {
                foreach (Type element in deferred)
                {
                    // A deferral is added only for event types that have no route yet, so call
                    // this after every addRoute. A route added later for the same type would run
                    // after the event had already been queued.
                    if ( routes_.Find( delegate( IRoute val ) { return val.match( element ); } ) == null)
                    {
                        routes_.Add (new DeferRoute (element));
                    }
                }
            }
        }

        internal virtual Int32 flow (IEvent evt, StateMachine parent, Int32 index)
        {
            Int32 result = 0;
            // Matching routes run in the order they were added, and the loop stops at the first
            // transition (1). Otherwise the last route's code is returned, and 0 means no route
            // matched. Example: a guard rejection followed by a transition gives 1, and a lone
            // rejection gives 2.
            foreach ( IRoute route in routes_.Where( delegate( IRoute val ) { return val.match( evt.GetType() ); } ) )
            {
                result = route.onFlow (this, evt, parent, index);
                if( 1 == result ) { break; }
            }
            return result;
        }

        internal virtual Boolean activeFlag (Type flagType)
        {
            // Flags are compared by exact type.
            Type flag = flags_.FirstOrDefault( delegate( Type val ) { return val == flagType; } );
            return (null != flag);
        }

        internal virtual Boolean block (IEvent evt) { return false; }
    }

    public class State : BaseState
    {
        internal State (IFactory factory, Type frontEndType) : base (factory, frontEndType) {}
    }

    public class EntryPseudoState : State
    {
        internal Int32 index_;

        internal EntryPseudoState (IFactory factory, Type frontEndType, Int32 index) : base (factory, frontEndType)
        {
            index_ = index;
        }

        internal override void entry (IEvent evt, StateMachine parent)
        {
            base.entry (evt, parent);
            // After its own onEntry, the pseudo-state hands the same event to the parent machine's
            // process.
            parent.process (evt);
        }
    }

    public class ExitPseudoState : State
    {
        internal Action<IEvent> forward_;

        /// <summary>
        /// forward_ is not set here and must be assigned before entry, or invoking it throws.
        /// </summary>
        internal ExitPseudoState (IFactory factory, Type frontEndType, Type postEvent) : base (factory, frontEndType) {}

        internal override void entry (IEvent evt, StateMachine parent)
        {
            base.entry (evt, parent);
            forward_ (((IExitPseudoState)frontEnd_).CreatePostEvent_ ());
        }
    }

    public class InterruptState : State
    {
        Type endEvent_;

        internal InterruptState (IFactory factory, Type frontEndType, Type endEvent) : base (factory, frontEndType)
        {
            endEvent_ = endEvent;
        }

        /// <summary>
        /// Blocks every event except one whose exact type is the end event.
        /// </summary>
        internal override Boolean block (IEvent evt) { return endEvent_ != evt.GetType (); }
    }

    public class TerminateState : State
    {
        internal TerminateState (IFactory factory, Type frontEndType)   : base (factory, frontEndType) {}

        internal override Boolean block (IEvent evt) { return true; }
    }
}
