/*
 * Serializes the random-join request into an mrs.Buffer and reads it back in the same order. The
 * order is three single bytes, the nested lobbyInfo and keyValueFilter records, then a 16-bit
 * count followed by that many room parameters. Pack and Unpack must stay in step, because each
 * field is located by its position alone.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Joins a room picked by the server (2019); keyValueFilter is a condition over lobby parameters.
    /// </summary>
    class MasterRoomRandomJoinRequest
    {
        public byte protocol;
        public byte maxPlayers;
        public byte matchingMode;
        public LobbyInfo lobbyInfo;
        public Text keyValueFilter;
        public KeyValue[] roomParameters;
        public ushort roomParametersLen;

        public MasterRoomRandomJoinRequest()
        {
            lobbyInfo = new LobbyInfo();
            keyValueFilter = new Text();
            // Fixed capacity of 15 slots, all filled up front so Pack can index any of them;
            // roomParametersLen says how many are live.
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < 15; i++)
                roomParameters[i] = new KeyValue();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(protocol))
                return false;
            if (!buffer.WriteUInt8(maxPlayers))
                return false;
            if (!buffer.WriteUInt8(matchingMode))
                return false;
            if (!lobbyInfo.Pack(ref buffer))
                return false;
            if (!keyValueFilter.Pack(ref buffer))
                return false;
            // Checked before the count is written, so a length over 15 never reaches the wire;
            // e.g. roomParametersLen 3 writes count 3 then three KeyValue records.
            if (roomParametersLen > 15)
                return false;
            if (!buffer.WriteUInt16(roomParametersLen))
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                if (!roomParameters[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            protocol = buffer.ReadUInt8();
            maxPlayers = buffer.ReadUInt8();
            matchingMode = buffer.ReadUInt8();
            if (!lobbyInfo.Unpack(ref buffer))
                return false;
            if (!keyValueFilter.Unpack(ref buffer))
                return false;
            roomParametersLen = buffer.ReadUInt16();
            if (roomParametersLen > 15)
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                // Each read slot gets a fresh KeyValue, so references taken earlier to these
                // entries do not see the new values; slots past the count keep their old objects.
                roomParameters[i] = new KeyValue();
                if (!roomParameters[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
