/*
 * Same one-byte layout as the size change request: maxPlayers is written and read as an unsigned
 * byte, and nothing else goes on the wire.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Tells the members the new room size (2024).
    /// </summary>
    class MasterRoomUpdateMaxPlayersResponse
    {
        public byte maxPlayers;

        public MasterRoomUpdateMaxPlayersResponse()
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
