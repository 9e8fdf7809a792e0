/*
 * Abstract definition that a concrete machine subclasses: translation lists its edges and initial
 * gives one type per region. The virtual members add history, flags, deferred events, extra states
 * and callbacks, all empty by default. Edges are made with edge<Src, Evt, Dst>() and then given an
 * action with a() and a guard with g().
 */
using UnityEngine;
using Jallavik.AutoMaton.BackEnd;

namespace Jallavik.AutoMaton.FrontEnd
{
	public abstract class StateMachine<Fsm> : IState<Fsm>, IMachineDefine, ISource, IDestination, IState
    {
      public abstract Edge[] translation();

      public abstract System.Type[] initial();

      protected StateMachine()
      {
      }

      public virtual History history()
      {
        return History.create();
      }

			public virtual System.Type[] deferredEvents()
			{
				return null;
			}

      public virtual System.Type[] flags()
			{
				return TypeList.make();
			}


      /// <summary>
      /// Types listed here are created even when no edge names them.
      /// </summary>
      public virtual System.Type[] explicitCreation()
      {
        return TypeList.make();
      }

      public virtual void Update(Jallavik.AutoMaton.BackEnd.StateMachine<Fsm> machine)
			{
			}

      public virtual void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Fsm> machine)
			{
			}

      public virtual void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Fsm> machine)
			{
			}

      /// <summary>
      /// The back end looks this method up by name and calls it through reflection, once per active
      /// state, when an event fires nothing.
      /// </summary>
      public virtual void noTransition(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Fsm> machine, System.Type stateType)
			{
			}

      public Edge<Src, Evt, Dst> edge<Src, Evt, Dst>() where Src : ISource where Evt : IEvent where Dst : IDestination
      {
        return new Edge<Src, Evt, Dst>();
      }

      public class Edge<Src, Evt, Dst> : Jallavik.AutoMaton.FrontEnd.Edge
        where Src : ISource
        where Evt : IEvent
        where Dst : IDestination
      {
        /// <summary>
        /// Internal, so edge&lt;Src, Evt, Dst&gt;() is the only way to get one.
        /// </summary>
        internal Edge() :
          base(typeof(Src), typeof(Evt), typeof(Dst))
        {
        }

        /// <summary>
        /// Both a overloads store into the same field, so a later call replaces an earlier action;
        /// g and the guard behave the same way.
        /// </summary>
        public Edge<Src, Evt, Dst> a(System.Action<Evt> value)
        {
          base.action_ = value;
          return this;
        }

        /// <summary>
        /// The longer form also receives the machine and the source and destination front ends.
        /// </summary>
        public Edge<Src, Evt, Dst> a(System.Action<Evt, Jallavik.AutoMaton.BackEnd.StateMachine<Fsm>, Src, Dst> value)
        {
          base.action_ = value;
          return this;
        }

        public Edge<Src, Evt, Dst> g(System.Func<Evt, bool> value)
        {
          base.guard_ = value;
          return this;
        }

        public Edge<Src, Evt, Dst> g(System.Func<Evt, Jallavik.AutoMaton.BackEnd.StateMachine<Fsm>, Src, Dst, bool> value)
        {
          base.guard_ = value;
          return this;
        }
      }
    }

}
