namespace mun.STREAM
{
    /// <summary>
    /// An RPC payload for the room server to relay (4012, or inside RoomRPCBufferRequest).
    /// targets: 0 all but senderId (everyone for sender 0), 1 others, 2 the listed ids or, with
    /// none listed, the host. Only the first targetIdsLen ids are sent.
    /// </summary>
    class RoomRPCRequest
    {
        public ulong roomId;
        public byte targets;
        public int senderId;
        public int[] targetIds;
        public ushort targetIdsLen;
        public Binary data;

        public RoomRPCRequest()
        {
            targetIds = new int[255];
            data = new Binary();
        }

        /// <summary>
        /// Bytes on the wire without target ids or data: roomId 8, targets 1, senderId 4, the id
        /// count 2 and the data length 4.
        /// </summary>
        public static int DefaultSize()
        {
            return 8 + 1 + 4 + 2 + 4;
        }

        public long Size()
        {
            return DefaultSize() + 4L * targetIdsLen + data.data.Length;
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (targetIdsLen > 255)
                return false;

            if (!buffer.WriteUInt64(roomId))
                return false;
            if (!buffer.WriteUInt8(targets))
                return false;
            if (!buffer.WriteInt32(senderId))
                return false;
            if (!buffer.WriteUInt16(targetIdsLen))
                return false;
            for (ushort i = 0; i < targetIdsLen; i++)
            {
                if (!buffer.WriteInt32(targetIds[i]))
                    return false;
            }
            if (!data.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            roomId = buffer.ReadUInt64();
            targets = buffer.ReadUInt8();
            senderId = buffer.ReadInt32();
            targetIdsLen = buffer.ReadUInt16();
            if (targetIdsLen > 255)
                return false;
            for (ushort i = 0; i < targetIdsLen; i++)
                targetIds[i] = buffer.ReadInt32();
            if (!data.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
