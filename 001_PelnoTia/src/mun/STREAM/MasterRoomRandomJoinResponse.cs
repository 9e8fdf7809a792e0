/*
 * Carries a result code, a message text and the room address, written and read in that order with
 * a signed 32-bit result first.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Answer to MasterRoomRandomJoinRequest (2020) with the room server address.
    /// </summary>
    class MasterRoomRandomJoinResponse
    {
        public int result;
        public Text msg;
        public AddressInfo roomAddressInfo;

        public MasterRoomRandomJoinResponse()
        {
            msg = new Text();
            roomAddressInfo = new AddressInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteInt32(result))
                return false;
            if (!msg.Pack(ref buffer))
                return false;
            if (!roomAddressInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            result = buffer.ReadInt32();
            // On a false return from msg or roomAddressInfo, result has already been overwritten
            // with the value read.
            if (!msg.Unpack(ref buffer))
                return false;
            if (!roomAddressInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
