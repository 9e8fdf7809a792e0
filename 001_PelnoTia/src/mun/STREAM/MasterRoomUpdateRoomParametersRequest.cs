/*
 * Serializes up to 15 key-value room parameters as a 16-bit count followed by the entries, with
 * Pack and Unpack walking the same layout.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Sets room parameters (2029).
    /// </summary>
    class MasterRoomUpdateRoomParametersRequest
    {
        public KeyValue[] roomParameters;
        public ushort roomParametersLen;

        public MasterRoomUpdateRoomParametersRequest()
        {
            roomParameters = new KeyValue[15];
            for (ushort i = 0; i < 15; i++)
                roomParameters[i] = new KeyValue();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            // Rejects more than 15 entries before writing anything, so an oversize count leaves
            // the buffer untouched; e.g. roomParametersLen 2 writes count 2 and two KeyValue
            // records.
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
            roomParametersLen = buffer.ReadUInt16();
            if (roomParametersLen > 15)
                return false;
            for (ushort i = 0; i < roomParametersLen; i++)
            {
                // Unpack replaces each read slot with a fresh KeyValue rather than filling the
                // existing one.
                roomParameters[i] = new KeyValue();
                if (!roomParameters[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
