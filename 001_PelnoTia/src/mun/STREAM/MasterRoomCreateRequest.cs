/*
 * Describes a room to create. It holds a protocol byte, then the room's CreateRoomInfo and the
 * lobby's CreateLobbyInfo, each packed by its own type in that order.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Creates a room (2013).
    /// </summary>
    class MasterRoomCreateRequest
    {
        /// <summary>
        /// One raw byte on the wire, with no range check here.
        /// </summary>
        public byte protocol;
        public CreateRoomInfo roomInfo;
        public CreateLobbyInfo lobbyInfo;

        public MasterRoomCreateRequest()
        {
            roomInfo = new CreateRoomInfo();
            lobbyInfo = new CreateLobbyInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(protocol))
                return false;
            if (!roomInfo.Pack(ref buffer))
                return false;
            if (!lobbyInfo.Pack(ref buffer))
                return false;

            return true;
        }

        /// <summary>
        /// Reads back in write order. The first nested failure returns false, leaving any later
        /// field as it was.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            protocol = buffer.ReadUInt8();
            if (!roomInfo.Unpack(ref buffer))
                return false;
            if (!lobbyInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
