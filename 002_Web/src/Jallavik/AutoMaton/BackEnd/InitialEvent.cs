/*
 * Data-free event; only its type is used to match routes.
 */
namespace Jallavik.AutoMaton.BackEnd
{
    internal class InitialEvent : IEvent
    {
        public InitialEvent () : base () {}
    }
}
