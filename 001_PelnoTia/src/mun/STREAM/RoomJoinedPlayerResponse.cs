/*
 * Pairs a RoomInfo record and a PlayerInfo record. Pack writes the room first and then the player,
 * and Unpack must read them in that order because the two are read back to back by position.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Pushed to the other members when a player enters (4007).
    /// </summary>
    class RoomJoinedPlayerResponse
    {
        public RoomInfo roomInfo;
        public PlayerInfo playerInfo;

        public RoomJoinedPlayerResponse()
        {
            roomInfo = new RoomInfo();
            playerInfo = new PlayerInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!roomInfo.Pack(ref buffer))
                return false;
            if (!playerInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!roomInfo.Unpack(ref buffer))
                return false;
            if (!playerInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
