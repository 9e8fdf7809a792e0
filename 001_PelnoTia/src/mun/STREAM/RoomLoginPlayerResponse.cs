/*
 * Serializes the login answer as a signed 32-bit result, a 64-bit roomId, a signed 32-bit playerId
 * and then a RoomInfo record, and reads them back in the same order.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to RoomLoginPlayerRequest (4005).
    /// </summary>
    class RoomLoginPlayerResponse
    {
        public int result;
        public ulong roomId;
        public int playerId;
        public RoomInfo roomInfo;

        public RoomLoginPlayerResponse()
        {
            roomInfo = new RoomInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            if (!buffer.WriteUInt64(roomId))
                return false;
            if (!buffer.WriteInt32(playerId))
                return false;
            if (!roomInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            roomId = buffer.ReadUInt64();
            playerId = buffer.ReadInt32();
            // Only the RoomInfo unpack is checked, so it is the sole source of a false return.
            if (!roomInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
