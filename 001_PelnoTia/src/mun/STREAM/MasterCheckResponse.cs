/*
 * Holds the master's reply to a check: an Int32 result, a message, the client uid and up to 255
 * lobby summaries. The summaries are sent as a UInt16 count followed by each entry.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to MasterCheckRequest (2007), with the lobby summaries when asked for.
    /// </summary>
    class MasterCheckResponse
    {
        public int result;
        public Text msg;
        public uint clientUid;
        /// <summary>
        /// The array is fixed at 255 slots, and only the first lobbyInfoLen slots are meaningful.
        /// </summary>
        public SummaryLobbyInfo[] lobbyInfo;
        public ushort lobbyInfoLen;

        public MasterCheckResponse()
        {
            msg = new Text();
            lobbyInfo = new SummaryLobbyInfo[255];
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            if (!msg.Pack(ref buffer))
                return false;
            if (!buffer.WriteUInt32(clientUid))
                return false;
            // The count is checked before it is written. A count of 300, for example, fails here
            // after result, msg and uid are already in the buffer.
            if (lobbyInfoLen > 255)
                return false;
            if (!buffer.WriteUInt16(lobbyInfoLen))
                return false;
            // Entries 0 to lobbyInfoLen-1 must be set before Pack is called.
            for (ushort i = 0; i < lobbyInfoLen; i++)
            {
                if (!lobbyInfo[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            if (!msg.Unpack(ref buffer))
                return false;
            clientUid = buffer.ReadUInt32();
            lobbyInfoLen = buffer.ReadUInt16();
            // A count above 255 would run past the array, so a count of 256 returns false before
            // any entry is read.
            if (lobbyInfoLen > 255)
                return false;
            for (ushort i = 0; i < lobbyInfoLen; i++)
            {
                // Each entry gets a fresh object, so slots from an earlier Unpack are replaced.
                // Slots beyond the new count keep their old values.
                lobbyInfo[i] = new SummaryLobbyInfo();
                if (!lobbyInfo[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
