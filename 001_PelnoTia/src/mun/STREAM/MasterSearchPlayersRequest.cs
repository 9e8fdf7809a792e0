/*
 * Serializes up to 255 player names as a 16-bit count followed by that many Text records, and
 * reads them back the same way.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Asks which players are online (2034).
    /// </summary>
    class MasterSearchPlayersRequest
    {
        public Text[] playerNames;
        public ushort playerNamesLen;

        public MasterSearchPlayersRequest()
        {
            // All 255 slots are created up front; Pack writes only the first playerNamesLen of
            // them.
            playerNames = new Text[255];
            for (ushort i = 0; i < 255; i++)
                playerNames[i] = new Text();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (playerNamesLen > 255)
                return false;
            if (!buffer.WriteUInt16(playerNamesLen))
                return false;
            for (ushort i = 0; i < playerNamesLen; i++)
            {
                if (!playerNames[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            playerNamesLen = buffer.ReadUInt16();
            // The count is read as 16 bits, so values from 256 to 65535 can arrive on the wire;
            // they are rejected here before any name is read.
            if (playerNamesLen > 255)
                return false;
            for (ushort i = 0; i < playerNamesLen; i++)
            {
                playerNames[i] = new Text();
                if (!playerNames[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
