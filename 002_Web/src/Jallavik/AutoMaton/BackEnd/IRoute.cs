/*
 * Route contract: match tests an event type, and onFlow takes source, event, parent machine and
 * index.
 */
namespace Jallavik.AutoMaton.BackEnd
{
	using System;

	interface IRoute
	{
		bool match(Type evt);
		int  onFlow(BaseState source, IEvent evt, StateMachine parent, int index);
	}
}
