/*
 * Names the room to join: a protocol byte followed by the room name as Text.
 */
namespace mun.STREAM
{
    /// <summary>
    /// Joins a room by name (2017).
    /// </summary>
    class MasterRoomJoinRequest
    {
        public byte protocol;
        public Text roomName;

        /// <summary>
        /// Only the Text field needs an instance. The protocol byte starts at zero.
        /// </summary>
        public MasterRoomJoinRequest()
        {
            roomName = new Text();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(protocol))
                return false;
            if (!roomName.Pack(ref buffer))
                return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            protocol = buffer.ReadUInt8();
            if (!roomName.Unpack(ref buffer))
                return false;

            return true;
        }
    }
}
