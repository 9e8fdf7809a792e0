/*
 * Holds the create result as an Int32 followed by the room server's AddressInfo.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to MasterRoomCreateRequest (2014) with the room server address.
    /// </summary>
    class MasterRoomCreateResponse
    {
        public int result;
        public AddressInfo roomAddressInfo;

        public MasterRoomCreateResponse()
        {
            roomAddressInfo = new AddressInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            if (!roomAddressInfo.Pack(ref buffer))
                return false;

            return true;
        }

        /// <summary>
        /// The result read here is stored whatever its value is. The return value depends only on
        /// whether the address unpacks, so judging the result is left to the caller.
        /// </summary>
        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            if (!roomAddressInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
