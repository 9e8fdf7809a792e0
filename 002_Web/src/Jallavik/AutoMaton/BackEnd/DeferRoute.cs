/*
 * A route that does not change state but hands a matching event to the parent machine's defer
 * queue. BaseState.registDefer adds one for each deferred event type that has no other route.
 */
using System;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
	internal class DeferRoute : IRoute
	{
		//==========================================================================================================================
		//	member

		//--------------------------------------------------------------------------------------------------------------------------
		//  User setting data

        protected Type event_;

		//==========================================================================================================================
		//	function

		//--------------------------------------------------------------------------------------------------------------------------
		//  constructor

        public DeferRoute (Type evt) { event_ = evt; }

        /// <summary>
        /// Uses exact type equality, so an event of a subclass of event_ does not match.
        /// </summary>
        public Boolean match (Type evt) { return (event_ == evt); }

        public Int32 onFlow (BaseState source, IEvent evt, StateMachine parent, Int32 index)
        {
            // Returns 4 rather than 1, so BaseState.flow keeps scanning any later matching routes.
            parent.enqueDefer (evt);
            //  4 : deferred
            return 4;
        }
    }
}
