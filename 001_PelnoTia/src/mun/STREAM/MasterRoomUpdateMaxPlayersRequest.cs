/*
 * Sends the new room size as a single unsigned byte, so sizes above 255 cannot be expressed;
 * Unpack reads it back and always returns true.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Changes the room size (2023).
    /// </summary>
    class MasterRoomUpdateMaxPlayersRequest
    {
        public byte maxPlayers;

        public MasterRoomUpdateMaxPlayersRequest()
        {
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(maxPlayers))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            maxPlayers = buffer.ReadUInt8();

            return true;
        }
    }
}
