/*
 * Carries one Binary payload and nothing else; Pack and Unpack delegate to it, so the call's
 * arguments are laid out inside that payload, not by this type.
 */
namespace mun.STREAM
{
    /// <summary>
    /// A server-side call (4019): argument count, then the packed arguments.
    /// </summary>
    class RoomServerSVC_RPCRequest
    {
        public Binary data;

        public RoomServerSVC_RPCRequest()
        {
            data = new Binary();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!data.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!data.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
