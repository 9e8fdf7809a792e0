/*
 * Serializes a list of up to 15 lobby parameter names as a 16-bit count followed by that many Text
 * records, and reads the same layout back.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Sets which room parameters are listed in the lobby (2031).
    /// </summary>
    class MasterRoomUpdateLobbyParametersRequest
    {
        public Text[] lobbyParameters;
        public ushort lobbyParametersLen;

        public MasterRoomUpdateLobbyParametersRequest()
        {
            // All 15 slots are created up front so Pack can write any index below
            // lobbyParametersLen without meeting a null entry.
            lobbyParameters = new Text[15];
            for (ushort i = 0; i < 15; i++)
                lobbyParameters[i] = new Text();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (lobbyParametersLen > 15)
                return false;
            if (!buffer.WriteUInt16(lobbyParametersLen))
                return false;
            for (ushort i = 0; i < lobbyParametersLen; i++)
            {
                if (!lobbyParameters[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            lobbyParametersLen = buffer.ReadUInt16();
            // A count of 16 or more fails before any name is read, which keeps the loop within the
            // 15-slot array.
            if (lobbyParametersLen > 15)
                return false;
            for (ushort i = 0; i < lobbyParametersLen; i++)
            {
                lobbyParameters[i] = new Text();
                if (!lobbyParameters[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
