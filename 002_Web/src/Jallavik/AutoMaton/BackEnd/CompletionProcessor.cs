/*
 * Feeds a new None event back into the owning machine whenever the previous event was handled.
 * Unhandled events trigger nothing.
 */
namespace Jallavik.AutoMaton.BackEnd
{
    internal class CompletionProcessor : ICompletionProcessor
    {
        //==========================================================================================================================
        //	member

        private StateMachine context_;

        //==========================================================================================================================
        //	function

        //--------------------------------------------------------------------------------------------------------------------------
        //  constructor

        public CompletionProcessor( StateMachine context )
        {
            context_ = context;
        }

        //--------------------------------------------------------------------------------------------------------------------------

        public void process( bool handled )
        {
            // Only a handled event triggers the follow-up. The None event goes through the same
            // process path as any other event, so routes registered for None can fire here.
            if( handled )
            {
                context_.process( new None() );
            }
        }
    }
}
