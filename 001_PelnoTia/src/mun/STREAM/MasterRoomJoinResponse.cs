/*
 * Holds the join result as an Int32 followed by the room server's AddressInfo, the same layout as
 * the create and force join answers.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to MasterRoomJoinRequest (2018) with the room server address.
    /// </summary>
    class MasterRoomJoinResponse
    {
        public int result;
        public AddressInfo roomAddressInfo;

        public MasterRoomJoinResponse()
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
