/*
 * Wraps an event together with the start states a sub-machine should take. ForkRoute creates it in
 * place of the original event.
 */
namespace Jallavik.AutoMaton.BackEnd
{
    internal class DirectEvent : IEvent
    {
        private IEvent wrap_;
        private BaseState[] initial_;

        public DirectEvent (IEvent wrap, BaseState[] initial) : base ()
        {
            wrap_ = wrap;
            initial_ = initial;
        }

        public IEvent wrap { get { return wrap_; } }
        public BaseState[] initial { get { return initial_; } }
    }
}
