/*
 * Writes a signed 32-bit result, the 64-bit clientUid and the authServerRawData text in that
 * order, and Unpack reads the same three back.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to ProxyCheckRequest (2005); clientUid is the proxy session uid.
    /// </summary>
    class ProxyCheckResponse
    {
        public int result;
        public ulong clientUid;
        public Text authServerRawData;

        public ProxyCheckResponse()
        {
            authServerRawData = new Text();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            if (!buffer.WriteUInt64(clientUid))
                return false;
            if (!authServerRawData.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            clientUid = buffer.ReadUInt64();
            // Only the text can make Unpack fail, and by then result and clientUid are already
            // set.
            if (!authServerRawData.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
