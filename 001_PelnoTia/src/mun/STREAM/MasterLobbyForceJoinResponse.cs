/*
 * Holds the answer to a lobby force join: an Int32 result, then up to 255 room summaries. The
 * summaries are sent as a UInt16 count followed by the entries.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to MasterLobbyForceJoinRequest (2009) with the rooms of the lobby.
    /// </summary>
    class MasterLobbyForceJoinResponse
    {
        public int result;
        public SummaryRoomInfo[] roomInfo;
        public ushort roomInfoLen;

        public MasterLobbyForceJoinResponse()
        {
            roomInfo = new SummaryRoomInfo[255];
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            // A count above the 255 array slots fails Pack after result is already written.
            if (roomInfoLen > 255)
                return false;
            if (!buffer.WriteUInt16(roomInfoLen))
                return false;
            for (ushort i = 0; i < roomInfoLen; i++)
            {
                if (!roomInfo[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            // Rejecting counts above 255 keeps the loop below inside the array.
            roomInfoLen = buffer.ReadUInt16();
            if (roomInfoLen > 255)
                return false;
            for (ushort i = 0; i < roomInfoLen; i++)
            {
                // The first roomInfoLen slots get fresh entries, and later slots keep whatever
                // they held.
                roomInfo[i] = new SummaryRoomInfo();
                if (!roomInfo[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
