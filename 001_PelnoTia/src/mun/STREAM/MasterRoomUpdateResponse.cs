/*
 * Writes an isRemove byte followed by the nested SummaryRoomInfo record, and reads them back in
 * that order.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Pushed to lobby members when a room appears, changes or goes (2033).
    /// </summary>
    class MasterRoomUpdateResponse
    {
        public byte isRemove;
        public SummaryRoomInfo roomInfo;

        public MasterRoomUpdateResponse()
        {
            roomInfo = new SummaryRoomInfo();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(isRemove))
                return false;
            if (!roomInfo.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            isRemove = buffer.ReadUInt8();
            // If the room record fails to unpack, isRemove already holds the byte just read.
            if (!roomInfo.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
