/*
 * Marker event with no data; its type alone identifies it.
 */
namespace Jallavik.AutoMaton.BackEnd
{
    internal class FinalEvent : IEvent
    {
        public FinalEvent () : base () {}
    }
}
