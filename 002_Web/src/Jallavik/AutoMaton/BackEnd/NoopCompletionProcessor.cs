/*
 * Completion processor that ignores the handled flag and never injects follow-up events.
 */
namespace Jallavik.AutoMaton.BackEnd
{
    internal class NoopCompletionProcessor : ICompletionProcessor
    {
        public NoopCompletionProcessor () : base () {}

        public void process( bool handled ) {}
    }
}
