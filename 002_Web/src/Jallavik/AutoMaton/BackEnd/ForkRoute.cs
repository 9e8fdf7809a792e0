/*
 * A route into a sub-machine that replaces the event with a DirectEvent carrying a precomputed
 * start-state array.
 */
using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class ForkRoute : Route
    {
        private BaseState[] initial_;

        public ForkRoute (Edge edge, BaseState destination, BaseState[] initial)
            : base (edge, destination)
        {
            // IsSubclassOf is strict, so the destination must derive from StateMachine; anything
            // else fails the build.
            if( false == destination.GetType().IsSubclassOf (typeof (StateMachine)) )
            {
                throw new BuildException ();
            }

            initial_ = initial;
        }

        protected override  IEvent convertEvent (IEvent source)
        {
            return new DirectEvent (source, initial_);
        }
    }
}
