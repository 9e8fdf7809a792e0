namespace mun.STREAM
{
    /// <summary>
    /// Logs into the room server with the uids of the master and proxy sessions (4004).
    /// </summary>
    class RoomLoginPlayerRequest
    {
        public uint clientUidForMasterServer;
        public ulong clientUidForProxyServer;

        public RoomLoginPlayerRequest()
        {
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt32(clientUidForMasterServer))
                return false;
            if (!buffer.WriteUInt64(clientUidForProxyServer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            clientUidForMasterServer = buffer.ReadUInt32();
            clientUidForProxyServer = buffer.ReadUInt64();

            return true;
        }
    }
}
