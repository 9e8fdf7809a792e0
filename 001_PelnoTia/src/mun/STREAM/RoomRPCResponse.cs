/*
 * The whole message is one Binary payload; Pack and Unpack only delegate to it, so its success or
 * failure is the result.
 */
namespace mun.STREAM
{
    /// <summary>
    /// An RPC payload delivered to a member (4013).
    /// </summary>
    class RoomRPCResponse
    {
        public Binary data;

        public RoomRPCResponse()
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
