/*
 * Serializes the proxy check request in a fixed order: three flag bytes around the custom auth
 * server address text, then a 16-bit count and up to 15 custom auth key-value parameters. Unpack
 * reads the fields back in exactly that order, so any change to one side must be made to the
 * other.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Sent on connecting to the proxy (2004).
    /// </summary>
    class ProxyCheckRequest
    {
        public byte isUseCustomAuth;
        public byte isUseClientCustomAuthServerAddress;
        public Text customAuthServerAddress;
        public byte isIgnoreCustomAuthError;
        public KeyValue[] customAuthParameters;
        public ushort customAuthParametersLen;

        public ProxyCheckRequest()
        {
            customAuthServerAddress = new Text();
            // All 15 parameter slots are created so Pack can index any of them;
            // customAuthParametersLen marks how many are sent.
            customAuthParameters = new KeyValue[15];
            for (ushort i = 0; i < 15; i++)
                customAuthParameters[i] = new KeyValue();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(isUseCustomAuth))
                return false;
            if (!buffer.WriteUInt8(isUseClientCustomAuthServerAddress))
                return false;
            if (!customAuthServerAddress.Pack(ref buffer))
                return false;
            if (!buffer.WriteUInt8(isIgnoreCustomAuthError))
                return false;
            // The cap is checked only after the flags and the address are written, so a false
            // return here leaves those bytes in the buffer.
            if (customAuthParametersLen > 15)
                return false;
            if (!buffer.WriteUInt16(customAuthParametersLen))
                return false;
            for (ushort i = 0; i < customAuthParametersLen; i++)
            {
                if (!customAuthParameters[i].Pack(ref buffer))
                    return false;
            }

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            isUseCustomAuth = buffer.ReadUInt8();
            isUseClientCustomAuthServerAddress = buffer.ReadUInt8();
            if (!customAuthServerAddress.Unpack(ref buffer))
                return false;
            isIgnoreCustomAuthError = buffer.ReadUInt8();
            customAuthParametersLen = buffer.ReadUInt16();
            if (customAuthParametersLen > 15)
                return false;
            for (ushort i = 0; i < customAuthParametersLen; i++)
            {
                // Each read entry is a new KeyValue; if an entry fails, the fields read before it
                // keep their new values.
                customAuthParameters[i] = new KeyValue();
                if (!customAuthParameters[i].Unpack(ref buffer))
                    return false;
            }

            return true;
        }
    }
}
