namespace mun.STREAM
{
    /// <summary>
    /// Several RPC requests sent in one message (4014); the room server relays each under the
    /// rules of RoomRPCRequest.
    /// </summary>
    class RoomRPCBufferRequest
    {
        public RoomRPCRequest[] roomRPCBuffer;
        public ushort roomRPCBufferLen;

        public RoomRPCBufferRequest()
        {
            roomRPCBuffer = new RoomRPCRequest[255];
        }

        /// <summary>
        /// Takes the first _roomRPCBufferLen requests of _roomRPCBuffer, without copying them.
        /// </summary>
        public RoomRPCBufferRequest(RoomRPCRequest[] _roomRPCBuffer, ushort _roomRPCBufferLen)
        {
            roomRPCBuffer = _roomRPCBuffer;
            roomRPCBufferLen = _roomRPCBufferLen;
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
            if (roomRPCBufferLen > 255)
                return false;
            for (ushort i = 0; i < roomRPCBufferLen; i++)
            {
                roomRPCBuffer[i] = new RoomRPCRequest();
                if (!roomRPCBuffer[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
