/*
 * Batches up to 255 RoomRPCResponse payloads as a 16-bit count followed by each payload's own
 * record.
 */
namespace mun.STREAM
{
    /// <summary>
    /// RPC payloads delivered to a member in one message (4015).
    /// </summary>
    class RoomRPCBufferResponse
    {
        public RoomRPCResponse[] roomRPCBuffer;
        public ushort roomRPCBufferLen;

        public RoomRPCBufferResponse()
        {
            // Slots start null; before Pack the caller must fill the first roomRPCBufferLen
            // entries, while Unpack creates a new RoomRPCResponse for each entry it reads.
            roomRPCBuffer = new RoomRPCResponse[255];
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (roomRPCBufferLen > 255)
                return false;
            if (!buffer.WriteUInt16(roomRPCBufferLen))
                return false;
            for (ushort i = 0; i < roomRPCBufferLen; i++)
            {
                if (!roomRPCBuffer[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            roomRPCBufferLen = buffer.ReadUInt16();
            // A count over 255 fails before any payload is read, which keeps the loop inside the
            // array.
            if (roomRPCBufferLen > 255)
                return false;
            for (ushort i = 0; i < roomRPCBufferLen; i++)
            {
                roomRPCBuffer[i] = new RoomRPCResponse();
                if (!roomRPCBuffer[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
