/*
 * Serializes up to 255 SearchedPlayerInfo entries as a 16-bit count followed by each entry's own
 * record.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to MasterSearchPlayersRequest (2035), one entry per name.
    /// </summary>
    class MasterSearchPlayersResponse
    {
        public SearchedPlayerInfo[] playerInfo;
        public ushort playerInfoLen;

        public MasterSearchPlayersResponse()
        {
            // Only the array is allocated, so every slot starts null. Before Pack the caller must
            // place an entry in each of the first playerInfoLen slots, while Unpack creates its
            // own.
            playerInfo = new SearchedPlayerInfo[255];
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            // A length over 255 fails before the count is written.
            if (playerInfoLen > 255)
                return false;
            if (!buffer.WriteUInt16(playerInfoLen))
                return false;
            for (ushort i = 0; i < playerInfoLen; i++)
            {
                if (!playerInfo[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            playerInfoLen = buffer.ReadUInt16();
            if (playerInfoLen > 255)
                return false;
            for (ushort i = 0; i < playerInfoLen; i++)
            {
                playerInfo[i] = new SearchedPlayerInfo();
                if (!playerInfo[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
