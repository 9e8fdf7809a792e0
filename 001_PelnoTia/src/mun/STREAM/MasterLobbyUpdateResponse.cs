/*
 * Holds a pushed lobby change: a one-byte isRemove flag followed by the lobby's summary, in the
 * same order for Pack and Unpack.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Pushed when a lobby summary changes (2012).
    /// </summary>
    class MasterLobbyUpdateResponse
    {
        /// <summary>
        /// Sent as one raw byte. This code only copies it and checks no range.
        /// </summary>
        public byte isRemove;
        public SummaryLobbyInfo lobbyInfo;

        public MasterLobbyUpdateResponse()
        {
            lobbyInfo = new SummaryLobbyInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(isRemove))
                return false;
            if (!lobbyInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            isRemove = buffer.ReadUInt8();
            if (!lobbyInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
