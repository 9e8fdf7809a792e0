/*
 * Holds the force join result as an Int32 followed by the room server's AddressInfo, the same
 * layout as MasterRoomCreateResponse.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to MasterRoomForceJoinRequest (2016) with the room server address.
    /// </summary>
    class MasterRoomForceJoinResponse
    {
        public int result;
        public AddressInfo roomAddressInfo;

        public MasterRoomForceJoinResponse()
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
        /// The result is stored whatever its value is. Only the AddressInfo unpack decides whether
        /// this returns false.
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
