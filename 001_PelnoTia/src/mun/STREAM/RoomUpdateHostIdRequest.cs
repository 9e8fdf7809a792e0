/*
 * Writes the 64-bit roomId and then the signed 32-bit hostId, and Unpack reads them back in the
 * same order and always returns true.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Moves the host (4010).
    /// </summary>
    class RoomUpdateHostIdRequest
    {
        public ulong roomId;
        public int hostId;

        public RoomUpdateHostIdRequest()
        {
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt64(roomId))
                return false;
            if (!buffer.WriteInt32(hostId))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            roomId = buffer.ReadUInt64();
            hostId = buffer.ReadInt32();

            return true;
        }
    }
}
