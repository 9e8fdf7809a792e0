/*
 * Only the new hostId is sent, as a signed 32-bit value, without the roomId that the request
 * carries; Unpack cannot report failure.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Tells the members the new host (4011).
    /// </summary>
    class RoomUpdateHostIdResponse
    {
        public int hostId;

        public RoomUpdateHostIdResponse()
        {
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(hostId))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            hostId = buffer.ReadInt32();

            return true;
        }
    }
}
