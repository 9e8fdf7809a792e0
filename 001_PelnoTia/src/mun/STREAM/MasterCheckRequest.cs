/*
 * Carries the client's check-in to the master server. It holds four Text fields, then a UInt32 uid
 * and a one-byte flag, written and read in that fixed order.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Sent after the proxy check (2006).
    /// </summary>
    class MasterCheckRequest
    {
        public Text appName;
        public Text munVer;
        public Text authId;
        public Text clientName;
        public uint clientUid;
        public byte isUpdateLobbyInfo;

        /// <summary>
        /// Only the Text fields need instances. The numeric fields start at zero.
        /// </summary>
        public MasterCheckRequest()
        {
            appName = new Text();
            munVer = new Text();
            authId = new Text();
            clientName = new Text();
        }

        /// <summary>
        /// Stops at the first failed write and returns false. Fields written before the failure
        /// stay in the buffer as far as this code goes.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!appName.Pack(ref buffer))
                return false;
            if (!munVer.Pack(ref buffer))
                return false;
            if (!authId.Pack(ref buffer))
                return false;
            if (!clientName.Pack(ref buffer))
                return false;
            if (!buffer.WriteUInt32(clientUid))
                return false;
            if (!buffer.WriteUInt8(isUpdateLobbyInfo))
                return false;

            return true;
        }

        /// <summary>
        /// Reads fields in the same order Pack writes them, so any change to the layout must be
        /// made in both methods.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (!appName.Unpack(ref buffer))
                return false;
            if (!munVer.Unpack(ref buffer))
                return false;
            if (!authId.Unpack(ref buffer))
                return false;
            if (!clientName.Unpack(ref buffer))
                return false;
            clientUid = buffer.ReadUInt32();
            isUpdateLobbyInfo = buffer.ReadUInt8();

            return true;
        }
    }
}
