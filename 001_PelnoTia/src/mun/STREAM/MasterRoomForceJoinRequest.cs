/*
 * Has the same wire layout as MasterRoomCreateRequest: a protocol byte, then CreateRoomInfo, then
 * CreateLobbyInfo. Each part is packed by its own type, and the first failure stops the method.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Joins a room, creating it when missing (2015).
    /// </summary>
    class MasterRoomForceJoinRequest
    {
        public byte protocol;
        public CreateRoomInfo roomInfo;
        public CreateLobbyInfo lobbyInfo;

        /// <summary>
        /// Both nested objects are built up front so that Unpack can fill them in place.
        /// </summary>
        public MasterRoomForceJoinRequest()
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
